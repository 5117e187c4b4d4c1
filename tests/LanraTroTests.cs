/*
 * Drives a SecureTextBox hosted on a real form by feeding it raw key messages, then checks the
 * secured password, the asterisk mask in Text, the caret, the bit-strength watcher and the SHA-256
 * hashes against each other. Key input goes through Send, which mirrors the message loop, and
 * Type, which pairs a key-down with its character. Clipboard contents are written and read through
 * the xclip tool, so paste can be checked from outside the box. SetUp builds a fresh form and box
 * for every test and TearDown disposes them, so no password or event handler carries over.
 * ExpectedHash recomputes hashes independently of the code under test.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using LanraTro;
using LanraTro.BitStrength;
using LanraTro.Clipboard;
using LanraTro.Hash;
using NUnit.Framework;

namespace Tests
{
    /// <summary>
    /// The password controls on a form, under Xvfb; the clipboard is the X clipboard through the
    /// stand-in in stubs/clipboard.
    /// </summary>
    [TestFixture]
    public class LanraTroTests
    {
        /// <summary>
        /// Win32 message numbers for a key press and for the character it produces; Send passes
        /// them straight to the box.
        /// </summary>
        const int WM_KEYDOWN = 0x100, WM_CHAR = 0x102;
        /// <summary>
        /// Both are recreated by ShowForm before each test; box is the only control on form unless
        /// a test adds more.
        /// </summary>
        Form form;
        SecureTextBox box;

        [SetUp]
        public void ShowForm()
        {
            form = new Form();
            box = new SecureTextBox();
            form.Controls.Add(box);
            // Showing the form creates the box's window before any test sends it messages.
            form.Show();
        }

        [TearDown]
        public void CloseForm()
        {
            // Disposing the form also disposes the controls it holds, including box and any
            // control a test added.
            form.Dispose();
        }

        static string Plain(SecureString s)
        {
            // Turns the secured password back into an ordinary string so assertions can compare
            // it.
            return SecureTextBoxHelper.UnencryptSecureString(s);
        }

        static string Xclip(string arguments, string input)
        {
            // Every call targets the X clipboard selection; with input, xclip -i reads it from
            // standard input, and without input, standard output is captured so -o can print the
            // current contents.
            ProcessStartInfo info = new ProcessStartInfo("xclip", "-selection clipboard " + arguments)
            {
                UseShellExecute = false, RedirectStandardInput = input != null, RedirectStandardOutput = input == null
            };
            using (Process p = Process.Start(info))
            {
                if (input != null)
                {
                    p.StandardInput.Write(input);
                    // Closing standard input sends end of file, which xclip reads up to, so
                    // WaitForExit can return.
                    p.StandardInput.Close();
                    p.WaitForExit();
                    return null;
                }
                // Output is read to the end before waiting, so a full output pipe cannot block the
                // child while this waits for it to exit.
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output;
            }
        }

        /// <summary>
        /// One key message as Mono's message loop handles it: PreProcessControlMessage, then the
        /// control's window procedure unless that processed it.
        /// </summary>
        void Send(int msg, int wParam)
        {
            Message m = Message.Create(box.Handle, msg, (IntPtr)wParam, IntPtr.Zero);
            // A message the box consumes during preprocessing skips the window procedure, so one
            // key is not handled twice; EachKeyMessageChangesThePasswordOnce relies on this.
            if (box.PreProcessControlMessage(ref m) != PreProcessControlState.MessageProcessed)
            {
                box.WindowTarget.OnMessage(ref m);
            }
        }

        void Type(Keys key, char c)
        {
            // Key-down first, then the character, in the order a keyboard produces them, so
            // handling split across both messages is exercised.
            Send(WM_KEYDOWN, (int)key);
            Send(WM_CHAR, c);
        }

        static string ExpectedHash(string password)
        {
            // Encoding.Unicode gives UTF-16 little-endian bytes, two per character here, so "ab"
            // hashes four bytes; the 32-byte digest becomes a 44-character Base64 string.
            byte[] digest = SHA256.Create().ComputeHash(Encoding.Unicode.GetBytes(password));
            return Convert.ToBase64String(digest);
        }

        [Test]
        public void TypingOnTheFormKeepsThePasswordBehindMasks()
        {
            bool enter = false;
            box.enterKeyPressedEvent += () => enter = true;
            foreach (char c in "ab1XY")
            {
                // For letters and digits the uppercase character code equals the Keys value, e.g.
                // 'a' becomes 65, Keys.A, and '1' becomes 49, Keys.D1.
                Type((Keys)char.ToUpper(c), c);
            }
            // Backspace removes the trailing Y; Enter should fire the event but add nothing,
            // leaving four characters and four asterisks.
            Type(Keys.Back, '\b');
            Type(Keys.Enter, '\r');

            Assert.AreEqual("ab1X", Plain(box.SecureText));
            Assert.AreEqual("****", box.Text);
            Assert.IsTrue(enter);
            // The watcher's figure and the hash must follow the backspace too, not just the text.
            Assert.AreEqual(24, box.BitStrengthWatcher.GetBitStrength());
            Assert.AreEqual(ExpectedHash("ab1X"), box.GetPasswordHash());
        }

        [Test]
        public void EachKeyMessageChangesThePasswordOnce()
        {
            foreach (char c in "abc")
            {
                // Only WM_CHAR here, with no key-down, so each character must be added from that
                // one message alone.
                Send(WM_CHAR, c);
            }
            Assert.AreEqual("abc", Plain(box.SecureText));
            Assert.AreEqual("***", box.Text);

            // Character code 8 is backspace; with the caret at the end it removes 'c'.
            Send(WM_CHAR, 8);
            Assert.AreEqual("ab", Plain(box.SecureText));

            // A character outside the Basic Multilingual Plane comes as two surrogate halves;
            // neither is kept, in the password or in Text.
            Send(WM_CHAR, 0xD83D);
            Send(WM_CHAR, 0xDE00);
            Assert.AreEqual("ab", Plain(box.SecureText));
            Assert.AreEqual("**", box.Text);

            box.SelectionStart = 0;
            // Delete is handled on key-down alone and removes the character after the caret, here
            // 'a'.
            Send(WM_KEYDOWN, (int)Keys.Delete);
            Assert.AreEqual("b", Plain(box.SecureText));
            // The watcher, updated edit by edit, must match a fresh count over the whole password.
            Assert.AreEqual(BitStrength.GetBitStrength(box.SecureText), box.BitStrengthWatcher.GetBitStrength());
        }

        [Test]
        public void TypingReplacesTheSelection()
        {
            box.SetString("abcd");
            // Selects "bc"; the typed X replaces both, and the caret lands just after X at index
            // 2.
            box.Select(1, 2);
            Send(WM_CHAR, 'X');
            Assert.AreEqual("aXd", Plain(box.SecureText));
            Assert.AreEqual("***", box.Text);
            Assert.AreEqual(2, box.SelectionStart);

            box.SelectAll();
            // Delete over a full selection must empty the password.
            Send(WM_KEYDOWN, (int)Keys.Delete);
            Assert.IsTrue(box.IsPasswordEmpty());
        }

        [Test]
        public void PasteTakesTheClipboardAtTheCaretAndEmptiesIt()
        {
            box.SetString("ab");
            // Caret between a and b, so pasting "pw9" yields "apw9b" and moves the caret by three
            // to 4.
            box.SelectionStart = 1;
            Xclip("-i", "pw9");
            // Character 22 is what Ctrl+V produces, the paste request checked here.
            Send(WM_CHAR, 22);
            Assert.AreEqual("apw9b", Plain(box.SecureText));
            Assert.AreEqual("*****", box.Text);
            Assert.AreEqual(4, box.SelectionStart);
            // Reading back an empty string shows paste cleared the clipboard after taking it.
            Assert.AreEqual("", Xclip("-o", null));

            // Selecting "ap" and pasting "Zö" through the first context menu item replaces it,
            // giving "Zöw9b"; the box is expected to use a ContextMenuStrip, not the older
            // ContextMenu.
            box.Select(0, 2);
            Xclip("-i", "Zö");
            Assert.IsNull(box.ContextMenu);
            box.ContextMenuStrip.Items[0].PerformClick();
            Assert.AreEqual("Zöw9b", Plain(box.SecureText));
            Assert.AreEqual(BitStrength.GetBitStrength(box.SecureText), box.BitStrengthWatcher.GetBitStrength());

            // The clipboard is empty after the previous paste, so a second paste must change
            // nothing.
            box.PasteInClipboardString();
            Assert.AreEqual("Zöw9b", Plain(box.SecureText));

            // While another reader holds the clipboard open, paste takes nothing and leaves it.
            SecureClipboardReaderCOM holder = new SecureClipboardReaderCOM();
            holder.OpenClipboard_();
            Xclip("-i", "kept");
            box.PasteInClipboardString();
            Assert.AreEqual("Zöw9b", Plain(box.SecureText));
            // Once the holder closes the clipboard, the text written while it was open is still
            // readable.
            holder.CloseClipboard_();
            Assert.AreEqual("kept", Xclip("-o", null));
        }

        [Test]
        public void HashesAreSha256OfTheUtf16Bytes()
        {
            // GetLowCharacterHash is expected to hash the lowercased password; both hashes use the
            // same UTF-16 bytes as ExpectedHash, including the non-ASCII ö.
            box.SetString("Pass Wört1");
            Assert.AreEqual(ExpectedHash("Pass Wört1"), box.GetPasswordHash());
            Assert.AreEqual(ExpectedHash("pass wört1"), box.GetLowCharacterHash());
            Assert.AreEqual(ExpectedHash("Pass Wört1"), HashHelper.GetSHA256HashAsBase64("Pass Wört1"));

            // The digest of "secret" holds unpaired UTF-16 surrogates; they stay in the hash.
            box.SetString("secret");
            Assert.AreEqual(ExpectedHash("secret"), box.GetPasswordHash());
            Assert.AreEqual(ExpectedHash("secret"), HashHelper.GetSHA256HashAsBase64("secret"));
        }

        [Test]
        public void BitStrengthFigures()
        {
            Assert.AreEqual(41, BitStrength.GetBitStrength(8, true, true, false, false));
            Assert.AreEqual(52, BitStrength.GetBitStrength(8, true, true, true, true));
            Assert.AreEqual(0, BitStrength.GetBitStrength(0, 5));
            Assert.AreEqual(CharsetEnum.IsPunctuation, BitStrength.GetCharsetEnumOfChar('_'));
            Assert.AreEqual(CharsetEnum.IsNumber, BitStrength.GetCharsetEnumOfChar('7'));

            SecureBitStrengthWatcher watcher = new SecureBitStrengthWatcher();
            // Steps: "a", then "Ba", then "Ba!", then removing index 1 leaves "B!".
            watcher.AppendChar('a');
            watcher.InsertAt(0, 'B');
            watcher.AppendChar('!');
            watcher.RemoveAt(1);
            Assert.AreEqual(BitStrength.GetBitStrength(57, 2), watcher.GetBitStrength());
        }

        [Test]
        public void SetStringRemoveLastCharAndSetSecureString()
        {
            Assert.IsTrue(box.IsPasswordEmpty());
            // RemoveLastChar on an empty password must leave it empty rather than fail.
            box.RemoveLastChar();
            Assert.IsTrue(box.IsPasswordEmpty());

            box.SetString("abc");
            box.AppendChar('D');
            box.RemoveLastChar();
            Assert.AreEqual("abc", Plain(box.SecureText));
            Assert.AreEqual("***", box.Text);

            SecureString other = new SecureString();
            other.AppendChar('x');
            // The box is expected to keep the very instance passed, not a copy, and to mask it at
            // once.
            box.SetSecureString(other, null);
            Assert.AreSame(other, box.SecureText);
            Assert.AreEqual("*", box.Text);
            Assert.AreEqual(BitStrength.GetBitStrength(other), box.BitStrengthWatcher.GetBitStrength());
            // Backspace after the only character then edits that same instance down to empty.
            box.SelectionStart = 1;
            Send(WM_CHAR, 8);
            Assert.IsTrue(box.IsPasswordEmpty());

            // Setting SecureText brings the mask and the watcher in line with the new password.
            SecureString third = new SecureString();
            foreach (char c in "q7Z")
            {
                third.AppendChar(c);
            }
            box.SecureText = third;
            Assert.AreEqual("***", box.Text);
            // Caret after "q7Z", so backspace removes Z.
            box.SelectionStart = 3;
            Send(WM_CHAR, 8);
            Assert.AreEqual("q7", Plain(box.SecureText));
            Assert.AreEqual(BitStrength.GetBitStrength(box.SecureText), box.BitStrengthWatcher.GetBitStrength());

            // Clearing must empty the mask as well as the password.
            box.ClearPassword();
            Assert.AreEqual("", box.Text);
        }

        [Test]
        public void ShowPasswordControlShowsOneBoxACharacter()
        {
            SecureShowPasswordControl show = new SecureShowPasswordControl();
            // Added to the form so it is hosted as it would be on screen.
            form.Controls.Add(show);
            foreach (char c in "a1!")
            {
                show.AppendChar(c);
            }
            // The first child is a container holding one TextBox per character, in typed order.
            Control panel = show.Controls[0];
            Assert.AreEqual(new[] { "a", "1", "!" }, panel.Controls.OfType<TextBox>().Select(t => t.Text).ToArray());
            Assert.AreEqual(BitStrength.GetBitStrength(67, 3), show.BitStrengthWatcher.GetBitStrength());

            // Clearing must remove every per-character box and reset the strength to zero.
            show.ClearPassword();
            Assert.AreEqual(0, panel.Controls.Count);
            Assert.AreEqual(0, show.BitStrengthWatcher.GetBitStrength());
        }
    }
}
