using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Data;
using LanraTro.Hash;
using System.Security;
using System.Runtime.InteropServices;

using LanraTro.Clipboard;
using LanraTro.BitStrength;


namespace LanraTro
{
    /// <summary>
    /// Text only ever holds PasswordChar repeated; the real characters live in securePassword and
    /// bitStrengthWatcher, and every edit path must change both at the same positions.
    /// </summary>
    public class SecureTextBox : TextBox
    {
        /// <summary>
        /// If the Tab key pressed all delegates called. 
        /// </summary>
        public event KeyPressedDelegate tabKeyPressedEvent;
        /// <summary>
        /// If the Enter key is pressed all delegates called.
        /// </summary>
        public event KeyPressedDelegate enterKeyPressedEvent;

        public delegate void KeyPressedDelegate(); //for handling wich key was pressed 

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem einfügenToolStripMenuItem;

        /// <summary>
        /// A control for entering your password
        /// Password is saved as a secure string.
        /// </summary>
        public SecureTextBox()
        {
            InitializeComponent();
            // Mono's TextBox brings a context menu of its own, shown before ContextMenuStrip, whose
            // Paste puts the plain clipboard text into Text.
            ContextMenu = null;
            // SetVisiblePasswordChars builds Text from this character, so it must be set before
            // any input arrives.
            PasswordChar = '*';
        }

        #region Properties
        /// <summary>
        /// Save password for a secure way.
        /// </summary>
        SecureString securePassword = new SecureString();

        /// <summary>
        /// Get or set the SecureString for your password
        /// </summary>
        public SecureString SecureText 
        {
            get { return securePassword; }
            // A fresh instance is swapped in first, so SetSecureString clears that one and not the
            // old password, and then brings bitStrengthWatcher and Text in line with value.
            set
            {
                this.securePassword = new SecureString();
                SetSecureString(value, null);
            }
        }

        /// <summary>
        /// The length of your password
        /// </summary>
        public int Length
        {
            get
            {
                return securePassword.Length;
            }
        }

        /// <summary>
        /// Entropy calculator for your password
        /// </summary>
        SecureBitStrengthWatcher bitStrengthWatcher = new SecureBitStrengthWatcher();

        /// <summary>
        /// BitStrengthWatcher your password
        /// Acces entropy info, character info there.
        /// </summary>
        public SecureBitStrengthWatcher BitStrengthWatcher
        {
            get { return bitStrengthWatcher; }
        }

        #endregion

        /// <summary>
        /// This is an workaround for the textbox control.
        /// If the BackSpace key pressed nothing will happen!
        /// Everythins is handled in IsInputChar method altough.
        /// </summary>
        bool _displayChar = false;

        /// <summary>
        /// Show a '*' when you insert a character. 
        /// Forwarding to default textbox
        /// </summary>
        /// <param name="m">The pressed key</param>
        /// <see cref="IsInputKey"/>
        protected override bool ProcessKeyMessage(ref System.Windows.Forms.Message m)
        {
            // When IsInputChar has already applied a character it sets _displayChar to false. The
            // matching key message is then reported as handled, so the base TextBox does not
            // insert a second, unmasked character, and the flag resets to true.
            if (_displayChar)
            {
                // Mono's TextBoxBase pastes the plain clipboard text on the Ctrl+V key-down itself;
                // the password gets it from the Ctrl+V character (22) in IsInputChar instead.
                const int WM_KEYDOWN = 0x100;
                if (m.Msg == WM_KEYDOWN && (Keys)(int)m.WParam == Keys.V && (ModifierKeys & Keys.Control) != 0)
                {
                    base.ProcessKeyMessage(ref m);
                    return true;
                }
                return base.ProcessKeyMessage(ref m);
            }

            //display nothing, but ineed an overworked ProcessKeyMsg
            _displayChar = true;
            return true;
        }

        /// <summary>
        /// True while PreProcessMessage runs. Mono asks IsInputChar (and IsInputKey) once inside
        /// PreProcessMessage and once more after it, .NET Framework only inside: only the ask
        /// inside changes the password, so one key message changes it once.
        /// </summary>
        bool _inPreProcessMessage = false;

        public override bool PreProcessMessage(ref System.Windows.Forms.Message msg)
        {
            _inPreProcessMessage = true;
            try
            {
                return base.PreProcessMessage(ref msg);
            }
            finally
            {
                _inPreProcessMessage = false;
            }
        }

        /// <summary>
        /// Handle everything what would change the SafeStringPassword
        /// </summary>
        /// <param name="charCode">The character which was pressed.</param>
        protected override bool IsInputChar(char charCode)
        {
            if (!_inPreProcessMessage)
            {
                return base.IsInputChar(charCode);
            }
            // Captured before any change because SetVisiblePasswordChars reassigns Text, which
            // moves the caret.
            int selectionStart = this.SelectionStart;
            // A false result means this is not an input character, and the message is left to the
            // base TextBox.
            bool isInputChar = base.IsInputChar(charCode);  //isInputChar: if false the charcode is: special function key, for example BackSpace or a clipboard action.

            if (isInputChar == true)
            {
                int keyCode = charCode;

                // Surrogate halves are not stored, so characters outside the Basic Multilingual
                // Plane never reach the password; their key messages are swallowed below, so Text
                // does not get them either. Control characters fall through to the switch below.
                if (char.IsControl(charCode) == false
                     && char.IsHighSurrogate(charCode) == false
                    && char.IsLowSurrogate(charCode) == false)//input char 
                {
                    //Make a selection, normaly marked text and replace with pressed key
                    if (this.SelectionLength > 0)
                    {
                        //remove selection
                        for (int i = 0; i < this.SelectionLength; i++)
                        {
                            // Each RemoveAt shifts the rest left, so removing at the same index
                            // SelectionLength times deletes the whole selection. A selection from
                            // 2 with length 3 means three RemoveAt(2) calls.
                            bitStrengthWatcher.RemoveAt(this.SelectionStart);
                            securePassword.RemoveAt(this.SelectionStart);
                        }
                    }

                    //Cursor at the end: put the chars at the end of your string
                    if (selectionStart == securePassword.Length)
                    {
                        bitStrengthWatcher.AppendChar(charCode);
                        securePassword.AppendChar(charCode);
                    }
                    else
                    {
                        //InsertMode 
                        bitStrengthWatcher.InsertAt(selectionStart, charCode);
                        securePassword.InsertAt(selectionStart, charCode);
                    }

                    // Example: with "ab|c" and the caret at 2, typing x gives "abxc" with the
                    // caret at 3.
                    SetVisiblePasswordChars();

                    // Swallow the original key message in ProcessKeyMessage so that only the mask
                    // is shown.
                    _displayChar = false;//shouw a '*'
                    selectionStart = selectionStart + 1;
                    this.SelectionStart = selectionStart;
                }
                else if (char.IsSurrogate(charCode))
                {
                    _displayChar = false;
                }
                else
                {
                    // Character codes: 9 is Tab, 13 is Enter, 8 is Backspace, 22 is Ctrl+V.
                    switch (keyCode)
                    {
                        case 9: 
                            //tab key pressed: 
                            //if a client wont an event: trigger the event

                            if (tabKeyPressedEvent != null)
                                tabKeyPressedEvent();

                            break;
                        case 13: //enter key pressed

                            if (enterKeyPressedEvent != null)
                                enterKeyPressedEvent();

                            break;
                        case 8:         // backspace

                            // No mask refresh in this branch. _displayChar stays true, so the base
                            // TextBox deletes its own mask characters and Text keeps the same
                            // length as securePassword.
                            if (this.SelectionLength == 0 && selectionStart > 0)//Delete one char
                            {
                                // Example: with the caret at 3 and no selection, index 2 is
                                // removed.
                                selectionStart = selectionStart - 1;
                                bitStrengthWatcher.RemoveAt(selectionStart);
                                securePassword.RemoveAt(selectionStart);
                            }
                            else if (this.SelectionLength > 0) //delete chars
                            {
                                for (int i = 0; i < this.SelectionLength; i++)
                                {
                                    bitStrengthWatcher.RemoveAt(this.SelectionStart);
                                    securePassword.RemoveAt(this.SelectionStart);
                                }
                            }

                            _displayChar = true;
                            break;
                        case 22:    //paste (V)

                            // The Ctrl+V message is swallowed afterwards, so the base TextBox
                            // never pastes the clipboard itself.
                            PasteInClipboardString();
                            _displayChar = false;
                            break;
                        default:
                            //no other character are detected 
                            break;
                    }
                }

            }
            else
            {
                // Any message that is not an input character goes to the base TextBox unchanged.
                _displayChar = true; 
            }

            return isInputChar;
        }


        public void PasteInClipboardString()
        {
            // Opened inside try so that the finally block always closes the clipboard, even when
            // reading throws.
            SecureClipboardReader secureClipboardReader = new SecureClipboardReaderCOM(); //var for clipboard methods

            try
            {
                secureClipboardReader.OpenClipboard_();

                if (secureClipboardReader.IsTextInClipboard())
                {
                    secureClipboardReader.MakeSnapshotOfClipboard();

                    /*
                     * Paste in clipboard
                     */
                    if (secureClipboardReader.GetLength() > 0)
                    {
                        // Computed before the selection is removed; removal does not move
                        // SelectionStart. Example: caret at 2 and 4 pasted chars gives a caret at
                        // 6.
                        int newCursorPosition = this.SelectionStart + secureClipboardReader.GetLength();

                        //Replace selection
                        if (this.SelectionLength == 0)
                        {
                            // Inserting backwards at a fixed index keeps the order. For "xyz" at
                            // 1, z goes in first, then y before it, then x.
                            for (int i = secureClipboardReader.GetLength() - 1; i >= 0; i--) //backwards insert
                            {
                                char c = secureClipboardReader.GetChar(i);

                                bitStrengthWatcher.InsertAt(this.SelectionStart, c);
                                securePassword.InsertAt(this.SelectionStart, c);
                            }
                        }
                        else//remove selection first and do paste
                        {
                            //remove selection
                            for (int i = 0; i < this.SelectionLength; i++)
                            {
                                bitStrengthWatcher.RemoveAt(this.SelectionStart);
                                securePassword.RemoveAt(this.SelectionStart);
                            }

                            //do paste
                            for (int i = secureClipboardReader.GetLength() - 1; i >= 0; i--) //backwards insert
                            {
                                char c = secureClipboardReader.GetChar(i);

                                bitStrengthWatcher.InsertAt(this.SelectionStart, c);
                                securePassword.InsertAt(this.SelectionStart, c);
                            }
                        }

                        // Reassigning Text resets the caret, so newCursorPosition is restored
                        // afterwards.
                        SetVisiblePasswordChars();

                        this.SelectionStart = newCursorPosition;

                        // The snapshot is wiped and the system clipboard emptied only after a
                        // non-empty paste. A clipboard without Unicode text is left untouched.
                        secureClipboardReader.EraseSnapshot();
                        secureClipboardReader.ClearClipboard(); //clear for security reasons
                    }

                }

            }
            finally
            {
                //close clipboard defined from <CloseClipboard> in <finally> for save close
                secureClipboardReader.CloseClipboard_();
            }
        }

        /// <summary>
        /// Handel Special Keys 
        /// </summary>
        /// <param name="keyData"></param>
        protected override bool IsInputKey(System.Windows.Forms.Keys keyData)
        {
            // Returns true for every key. Delete edits the password here, and the base TextBox
            // then removes the same mask characters.
            if (!_inPreProcessMessage)
            {
                return true;
            }
            switch (keyData)
	        {
                case System.Windows.Forms.Keys.Delete:

                    //delete all chars
                    if (this.SelectionLength == securePassword.Length)
                    {
                        bitStrengthWatcher.Clear();
                        securePassword.Clear();
                    }
                    else if (this.SelectionLength > 0)
                    {
                        //Selection is only one char to delete
                        for (int i = 0; i < this.SelectionLength; i++)
                        {
                            bitStrengthWatcher.RemoveAt(this.SelectionStart);
                            securePassword.RemoveAt(this.SelectionStart);
                        }
                    }
                    else if (this.SelectionStart < this.Text.Length)
                    {
                        bitStrengthWatcher.RemoveAt(this.SelectionStart);
                        securePassword.RemoveAt(this.SelectionStart);
                    }
                    break;
		        default:
                    //No other keys to manage...
                    break;
	        }
            return true;
        }

        /// <summary>
        /// Get password hash with SHA256. 
        /// </summary>
        /// <returns></returns>
        public string GetPasswordHash()
        {
            // The result is the Base64 of the 32 digest bytes, a 44-character string.
            return GetSecureSHA256HashAsBase64(this.securePassword);
        }

        /// <summary>
        /// Get the Hash for the password with only lower characters. 
        /// </summary>
        /// <returns></returns>
        public string GetLowCharacterHash()
        {
            // Hashes a lowercased copy, so passwords that differ only in case give the same value.
            using (SecureString lowCharacters = LowCharacterSecureString())
            {
                return GetSecureSHA256HashAsBase64(lowCharacters);
            }
        }

        /// <summary>
        /// Clear the intern SecureString securePassword and BitStrengthWatcher
        /// </summary>
        public void ClearPassword()
        {
            this.securePassword.Clear();
            this.bitStrengthWatcher.Clear();
            SetVisiblePasswordChars();
        }

        /// <summary>
        /// Set SecureString securePassword password character (default TextBox.Text is stringEmpty) for secure handling
        /// </summary>
        private void SetVisiblePasswordChars()
        {
            // The new Text has one mask character per password character. Assigning it moves the
            // caret to the start, so callers restore SelectionStart.
            this.Text = new string(this.PasswordChar, this.securePassword.Length);
        }

        /// <summary>
        /// Fill the securePassword with secureString.
        /// </summary>
        /// <param name="text"></param>
        public void SetString(string text)
        {
            // text is a plain string and is enumerated directly; null throws here.
            bitStrengthWatcher.Clear();
            securePassword.Clear();

            foreach (char c in text)
            {
                bitStrengthWatcher.AppendChar(c);
                securePassword.AppendChar(c);
            }

            SetVisiblePasswordChars();
        }

        /// <summary>
        /// Append a character to the inner SecureString
        /// </summary>
        /// <param name="c">Character for appending</param>
        public void AppendChar(char c)
        {
            bitStrengthWatcher.AppendChar(c);
            securePassword.AppendChar(c);

            SetVisiblePasswordChars();    
        }

        /// <summary>
        /// Remove the last characters
        /// </summary>
        public void RemoveLastChar()
        {
            // securePassword is guarded against being empty, so calling this on an empty box
            // leaves the password empty.
            bitStrengthWatcher.RemoveLast();

            if (securePassword.Length > 0)
            {
                securePassword.RemoveAt(securePassword.Length-1);    
            }

            SetVisiblePasswordChars();
        }

        /// <summary>
        /// Set the SecureString securePassword and SecureBitStrengthWatcher for your SecureTextBox. 
        /// If SecureBitStrengthWatcher is null, the current SecureBitStrengthWatcher is kept, cleared and filled from secureString.
        /// </summary>
        /// <param name="secureString">The SecureString for your SecureTextBox</param>
        /// <param name="bitStrengthWatcher">The SecureBitStrenghtWatcher for SecureString securePassword</param>
        public void SetSecureString(SecureString secureString, SecureBitStrengthWatcher bitStrengthWatcher)
        {
            // The current instances are cleared before the swap, so any other holder of the old
            // SecureString sees it emptied.
            this.bitStrengthWatcher.Clear();
            this.securePassword.Clear();

            // Stored by reference, not copied; later edits in the box change the caller's
            // SecureString. A null value throws.
            this.securePassword = secureString;

            // With null the old watcher is kept, cleared above, and filled from the new password.
            if (bitStrengthWatcher != null)
            {
                this.bitStrengthWatcher = bitStrengthWatcher;
            }
            else
            {
                char[] chars = SecureTextBoxHelper.GetCharArrayOfSecureString(secureString);
                foreach (char c in chars)
                {
                    this.bitStrengthWatcher.AppendChar(c);
                }
                Array.Clear(chars, 0, chars.Length);
            }

            SetVisiblePasswordChars();
        }

        /// <summary>
        /// Check if your password is empty
        /// </summary>
        /// <returns>True if your password is empty</returns>
        public bool IsPasswordEmpty()
        {
            return this.securePassword.Length == 0;
        }

        /// <summary>
        /// Generate a Hash from your password with SHA256
        /// </summary>
        /// <param name="value">Your SecureString password</param>
        /// <returns>The hashed password</returns>
        private static string GetSecureSHA256HashAsBase64(SecureString value)
        {
            // GenerateHash leaves the digest in the instance; GenerateResultBytes reads it as 32
            // big-endian bytes.
            SHA256Implementation sha256 = new SHA256Implementation();
            sha256.GenerateHash(value);
            byte[] result = sha256.GenerateResultBytes();

            string hash = Convert.ToBase64String(result);

            return hash;
        }

        /// <summary>
        /// Get a SecureString of the securePassword with only lower characters. 
        /// </summary>
        /// <returns></returns>
        public SecureString LowCharacterSecureString()
        {
            // Returns a new SecureString that the caller owns.
            SecureString ss = new SecureString();
            char[] cArray = new Char[securePassword.Length];        //the char array for the SafeInserction

            IntPtr PtrTo = IntPtr.Zero;
            try
            {
                PtrTo = System.Runtime.InteropServices.Marshal.SecureStringToBSTR(securePassword);
                System.Runtime.InteropServices.Marshal.Copy(PtrTo, cArray, 0, securePassword.Length);
            }
            finally
            {

                if (PtrTo != IntPtr.Zero)
                {
                    System.Runtime.InteropServices.Marshal.ZeroFreeBSTR(PtrTo);
                }
            }

            //add only lower Characters
            foreach (char c in cArray)
            {
                string cStr = c.ToString();
                // string.ToLower uses the current culture, so the lowercased value and its hash
                // can depend on it.
                cStr = cStr.ToLower();      //convert character to lower character

                char cL = char.Parse(cStr);
                ss.AppendChar(cL);
            }

            //Clear Char array with zeroize
            Array.Clear(cArray, 0, securePassword.Length);

            return ss;
        }
        

        /// <summary>
        /// Decode a Base64 String.
        /// </summary>
        /// <param name="encodedData"></param>
        /// <returns></returns>
        private static string DecodeFrom64(string encodedData)
        {
            byte[] encodedDataAsBytes = System.Convert.FromBase64String(encodedData);
            string returnValue = System.Text.Encoding.Unicode.GetString(encodedDataAsBytes);
            return returnValue;
        }

        /// <summary>
        /// Encode to a Base64 String.
        /// </summary>
        /// <param name="toEncode"></param>
        /// <returns></returns>
        private static string EncodeTo64(string toEncode)
        {
            // UTF-16LE bytes, so n chars become 2n bytes before Base64.
            byte[] toEncodeAsBytes = System.Text.Encoding.Unicode.GetBytes(toEncode);
            string returnValue = System.Convert.ToBase64String(toEncodeAsBytes);
            return returnValue;
        }

        #region Context Menu Stuff

        /// <summary>
        /// Insert password with context menu inside the SecureTextBox, uses PasteInClipboardString for inserting
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void einfügenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Uses the same path as Ctrl+V, including emptying the clipboard afterwards.
            PasteInClipboardString();
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.einfügenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip1.SuspendLayout();
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.einfügenToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(103, 26);
            // 
            // einfügenToolStripMenuItem
            // 
            this.einfügenToolStripMenuItem.Name = "einfügenToolStripMenuItem";
            this.einfügenToolStripMenuItem.Size = new System.Drawing.Size(102, 22);
            this.einfügenToolStripMenuItem.Text = "Paste";
            this.einfügenToolStripMenuItem.Click += new System.EventHandler(this.einfügenToolStripMenuItem_Click);
            // 
            // SecureTextBox
            // 
            this.ContextMenuStrip = this.contextMenuStrip1;
            this.contextMenuStrip1.ResumeLayout(false);
        }
    }
}
