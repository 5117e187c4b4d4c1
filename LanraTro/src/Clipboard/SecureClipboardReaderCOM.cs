using System;
using System.Text;
using System.Security;
using System.Runtime.InteropServices;

namespace LanraTro.Clipboard
{
    /// <summary>
    /// Concret Subject for reading the secure clipboard
    /// </summary>
    public class SecureClipboardReaderCOM : SecureClipboardReader
    {
        /// <summary>
        /// Clipboard text enum
        /// </summary>
        private const uint CF_TEXT = 1;
        /// <summary>
        /// Clipboard Unicode text enum
        /// </summary>
        private const uint CF_UNICODETEXT = 13;

        /// <summary>
        /// Clipboard handler
        /// </summary>
        /// <param name="uFormat"></param>
        /// <returns></returns>
        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr GetClipboardData(uint uFormat);

        /// <summary>
        /// Open the system clipboard.
        /// </summary>
        /// <param name="hWndNewOwner"></param>
        /// <returns></returns>
        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool OpenClipboard(IntPtr hWndNewOwner);

        /// <summary>
        /// Close the System Clipboard
        /// </summary>
        /// <returns></returns>
        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool CloseClipboard();

        /// <summary>
        /// Clear the system clipboard.
        /// </summary>
        /// <returns></returns>
        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool EmptyClipboard();

        /// <summary>
        /// Register a clipboard format.
        /// </summary>
        /// <param name="lpszFormat"></param>
        /// <returns></returns>
        [DllImport("user32.dll", SetLastError = true)]
        private static extern UInt32 RegisterClipboardFormatA(string lpszFormat);

        /// <summary>
        /// Check if the clipboard contains a specific clipboard format.
        /// </summary>
        /// <param name="format"></param>
        /// <returns></returns>
        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool IsClipboardFormatAvailable(UInt32 format);

        /// <summary>
        /// Clear the allocated memory. 
        /// </summary>
        /// <param name="hMem"></param>
        /// <returns></returns>
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern IntPtr GlobalFree(IntPtr hMem);

        /// <summary>
        /// Lock memory inside the system clipboard.
        /// </summary>
        /// <param name="hMem"></param>
        /// <returns></returns>
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern IntPtr GlobalLock(IntPtr hMem);

        /// <summary>
        /// Get the size of the Memory
        /// </summary>
        /// <param name="hMem"></param>
        /// <returns></returns>
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern UInt32 GlobalSize(IntPtr hMem);

        /// <summary>
        /// Unlock memory inside the system clipboard.
        /// </summary>
        /// <param name="hMem"></param>
        /// <returns></returns>
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern IntPtr GlobalUnlock(IntPtr hMem);
        

        /// <summary>
        /// Cache for your snapshot
        /// </summary>
        char[] clipboardChars;
        /// <summary>
        /// Number of snapshot characters, excluding the terminating null.
        /// </summary>
        int strLength;
        /// <summary>
        /// True once OpenClipboard_ has opened the clipboard; false while another program holds it.
        /// </summary>
        bool isOpen;

        /// <summary>
        /// Open the system clipboard. (Calls Program<OpenClipboard>)
        /// 
        /// Note: 
        /// Other programs can open the clipboard.
        /// The program that open the clipboard must close the clipboard.
        /// When a program opens the clipboard, all other programs are locked out.
        /// The application should call the CloseClipboard function as soon as possible.
        /// </summary>
        public override void OpenClipboard_()
        {
            // A zero owner handle opens the clipboard for the current task. Every call must be
            // paired with CloseClipboard_.
            isOpen = OpenClipboard(IntPtr.Zero);
        }

        /// <summary>
        /// Save a copy of the clipboard inside a character array
        /// and set strLength for EraseSnapshot/GetChar.
        /// </summary>
        public override void MakeSnapshotOfClipboard()
        {
            // 13 is unicode, 1 is ascii. Other enums are availiable but these are best fit for C#.
            IntPtr hglb = GetClipboardData(CF_UNICODETEXT);

            // Lock the memory to make it safe to access.
            IntPtr lptstr = GlobalLock(hglb);
            // Example: "abc" with its terminator is 8 bytes, which decode to 4 chars, giving
            // strLength 3.
            uint msize = GlobalSize(hglb);

            byte[] memBytes = new byte[msize];
            // Must only run while the clipboard is open and IsTextInClipboard returned true. The
            // handle stays the clipboard's own, so it is unlocked below but never freed.
            Marshal.Copy(lptstr, memBytes, 0, (int)msize);

            strLength = Encoding.Unicode.GetCharCount(memBytes) - 1;
            clipboardChars = Encoding.Unicode.GetChars(memBytes);

            // The plain byte copy is zeroed once it has been decoded into clipboardChars.
            Array.Clear(memBytes, 0, msize>0? (int)msize : 0);

            // Release the lock we got earlier.
            GlobalUnlock(hglb);
        }

        /// <summary>
        /// Erase the snapshot array
        /// </summary>
        public override void EraseSnapshot()
        {
            //Secure Erase
            Array.Clear(clipboardChars, 0, strLength);
        }

        /// <summary>
        /// Clear the clipboard
        /// </summary>
        public override void ClearClipboard()
        {
            // EmptyClipboard only works between OpenClipboard_ and CloseClipboard_.
            EmptyClipboard();
        }

        /// <summary>
        /// Close the clipboard
        /// </summary>
        public override void CloseClipboard_()
        {
            if (isOpen)
            {
                CloseClipboard();
            }
        }

        /// <summary>
        /// Check if anything testrepesantion was in the clipboard.
        /// </summary>
        /// <returns></returns>
        public override bool IsTextInClipboard()
        {
            // Only Unicode text is checked. Windows converts between text formats, so ANSI-only
            // text also reports as available. A clipboard that could not be opened has none.
            return isOpen && IsClipboardFormatAvailable(CF_UNICODETEXT);
        }

        /// <summary>
        /// Retreve the lenght of the character array
        /// </summary>
        /// <returns>The length of the character array</returns>
        public override int GetLength()
        {
            return strLength;
        }

        /// <summary>
        /// Retreve a character array at position 
        /// </summary>
        /// <param name="position">The position of the character array (read only) </param>
        /// <returns></returns>
        public override char GetChar(int position)
        {
            // Valid positions run from 0 to GetLength() - 1.
            return clipboardChars[position];
        }
    }
} 
