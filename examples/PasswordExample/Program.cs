/*
 * Shows the LanraTro password controls in a small WinForms window. On every text change the show
 * control is cleared and refilled character by character from the box's SecureText, and the
 * strength label is refreshed. Pressing Enter shows the password hash and also writes the strength
 * and the hash to the console.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using LanraTro;

namespace PasswordExample
{
    /// <summary>
    /// A form with a SecureTextBox, a SecureShowPasswordControl showing its characters, its bit
    /// strength and, on Enter, its hash.
    /// </summary>
    class Program
    {
        [STAThread]
        static void Main()
        {
            Form form = new Form { Text = "PasswordExample", ClientSize = new Size(460, 170) };
            SecureTextBox box = new SecureTextBox { Location = new Point(10, 10), Width = 440 };
            SecureShowPasswordControl show = new SecureShowPasswordControl { Location = new Point(10, 40), Size = new Size(440, 61) };
            Label strength = new Label { Location = new Point(10, 110), Width = 440, Text = "Bit strength: 0" };
            Label hash = new Label { Location = new Point(10, 135), Width = 440 };

            box.TextChanged += delegate
            {
                // Clearing first stops the shown text from gaining a whole extra copy of the
                // password on each keystroke.
                show.ClearPassword();
                foreach (char c in SecureTextBoxHelper.GetCharArrayOfSecureString(box.SecureText))
                {
                    show.AppendChar(c);
                }
                strength.Text = "Bit strength: " + box.BitStrengthWatcher.GetBitStrength();
            };
            box.enterKeyPressedEvent += delegate
            {
                hash.Text = "Hash: " + box.GetPasswordHash();
                Console.WriteLine(strength.Text + ", " + hash.Text);
            };

            // The controls sit at fixed coordinates inside the 460 by 170 client area.
            form.Controls.AddRange(new Control[] { box, show, strength, hash });
            Application.Run(form);
        }
    }
}
