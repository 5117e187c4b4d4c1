/*
 * Stand-in for the Windows clipboard functions of user32.dll and kernel32.dll that
 * LanraTro's SecureClipboardReaderCOM calls, for machines without Windows. Built by
 * clipboard.targets as libuser32.so and libkernel32.so, which Mono loads for user32.dll and
 * kernel32.dll. The clipboard is the X11 CLIPBOARD selection, read and emptied through xclip;
 * only CF_UNICODETEXT (13) is offered, as UTF-16LE text with its terminating null. As on
 * Windows, the clipboard owns the data it hands out and frees it when it is emptied or read anew.
 */
#include <iconv.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define CF_UNICODETEXT 13

/* A global memory block: its size, then its bytes. The handle is the block itself. */
typedef struct { unsigned int size; char bytes[]; } block;

static int clipboard_open = 0;
static block *clipboard_data = NULL;

/* The clipboard text as UTF-8, or NULL when there is none. */
static char *read_clipboard(size_t *length)
{
    FILE *pipe = popen("xclip -selection clipboard -o 2>/dev/null", "r");
    if (pipe == NULL)
        return NULL;
    size_t capacity = 256, used = 0, n;
    char *text = malloc(capacity);
    while ((n = fread(text + used, 1, capacity - used, pipe)) > 0) {
        used += n;
        if (used == capacity)
            text = realloc(text, capacity *= 2);
    }
    if (pclose(pipe) != 0 || used == 0) {
        free(text);
        return NULL;
    }
    *length = used;
    return text;
}

int OpenClipboard(void *owner)
{
    if (clipboard_open)
        return 0;
    clipboard_open = 1;
    return 1;
}

int CloseClipboard(void)
{
    int was_open = clipboard_open;
    clipboard_open = 0;
    return was_open;
}

int EmptyClipboard(void)
{
    if (!clipboard_open)
        return 0;
    free(clipboard_data);
    clipboard_data = NULL;
    return system("xclip -selection clipboard -i /dev/null 2>/dev/null") == 0;
}

int IsClipboardFormatAvailable(unsigned int format)
{
    size_t length;
    char *text = format == CF_UNICODETEXT ? read_clipboard(&length) : NULL;
    free(text);
    return text != NULL;
}

void *GetClipboardData(unsigned int format)
{
    size_t length;
    char *text;
    if (!clipboard_open || format != CF_UNICODETEXT || (text = read_clipboard(&length)) == NULL)
        return NULL;

    /* UTF-16 needs at most two bytes per UTF-8 byte, plus the terminating null. */
    block *memory = calloc(1, sizeof(block) + 2 * length + 2);
    char *in = text, *out = memory->bytes;
    size_t in_left = length, out_left = 2 * length;
    iconv_t cd = iconv_open("UTF-16LE", "UTF-8");
    iconv(cd, &in, &in_left, &out, &out_left);
    iconv_close(cd);
    memory->size = (unsigned int)(2 * length - out_left + 2);
    free(text);
    free(clipboard_data);
    return clipboard_data = memory;
}

void *GlobalLock(void *handle)
{
    return handle == NULL ? NULL : ((block *)handle)->bytes;
}

int GlobalUnlock(void *handle)
{
    return 0;
}

unsigned int GlobalSize(void *handle)
{
    return handle == NULL ? 0 : ((block *)handle)->size;
}
