using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Security;
using System.Drawing;

using LanraTro.BitStrength;


namespace LanraTro
{
    /// <summary>
    /// Show the entropy of your password with indicated boxes underwritten by a panel 
    /// </summary>
    public class SecureShowPasswordControl : UserControl
    {
        private SecureBitStrengthWatcher bitStrengthWatcher;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panel1;

        /// <summary>
        /// Get or set your SecureBitStrengthWatcher.
        /// Use SecureBitStrengthWatcher for show Entropy of SecretString
        /// </summary>
        public SecureBitStrengthWatcher BitStrengthWatcher
        {
            get { return bitStrengthWatcher; }
            set { bitStrengthWatcher = value; }
        }

        /// <summary>
        /// Textbox List for indication if the corresponding character for indicate character strength is stronger
        /// </summary>
        List<TextBox> textBoxList = new List<TextBox>();
        
        /// <summary>
        /// Panel list for indication if the corresponding character is strong (like the textBoxList)
        /// </summary>
        List<Panel> PanelList = new List<Panel>();

        /// <summary>
        /// Shared resource lockCollection.
        /// Value: anyone.
        /// Readed and written from: Appendchar, CreateNewPwdTextBox.
        /// </summary>
        private volatile object lockCollection = new object();

        public SecureShowPasswordControl()
        {
            InitializeComponent();
            // Created after InitializeComponent. The BitStrengthWatcher setter can replace it, and
            // a null value makes AppendChar and ClearPassword throw.
            bitStrengthWatcher = new SecureBitStrengthWatcher();
        }


        /// <summary>
        /// Create a new box for password appending
        /// </summary>
        /// <returns>The TextBox for password</returns>
        private TextBox CreateNewPwdTextBox()
        {
            // count is the index of the new box and gives its Tag and position.
            int count = textBoxList.Count;

            TextBox textBox = new TextBox();
            textBox.ReadOnly = true;
            textBox.Size = new Size(15, 20);
            textBox.BorderStyle = BorderStyle.None;
            textBox.TextAlign = HorizontalAlignment.Center;
            textBox.Tag = count;

            //Position:
            int tbLoc = this.panel1.AutoScrollPosition.X + count * 16;   //Box Position (16 es length between Boxes)
            textBox.Location = new Point(tbLoc, 20);

            //Slider Panel for wich character have a strength
            Panel panel = new Panel();
            panel.Size = new Size(1, 7);
            panel.Tag = count;
            panel.Enabled = false;               //we dont need mouse handles
            panel.BackColor = System.Drawing.SystemColors.ActiveBorder;

            //Position
            int slLoc = this.panel1.AutoScrollPosition.X + 16 + count * 16;   //Box Position (16 es length between Boxes)
            panel.Location = new Point(slLoc, 26);

            bool lockTaken = false;
            try
            {
                // Only the list additions are done under the lock; the controls are added to
                // panel1 afterwards.
                Monitor.Enter(lockCollection, ref lockTaken);

                textBoxList.Add(textBox);
                PanelList.Add(panel);
            }
            finally
            {
                if (lockTaken)
                {
                     Monitor.Exit(lockCollection);
                }
            }
         

            this.panel1.Controls.Add(textBox);   
            this.panel1.Controls.Add(panel);   //offset 

            return textBox;
        }

        /// <summary>
        /// Clear the intern BitStrengthWatcher on Clear. 
        /// </summary>
        public void ClearPassword()
        {
            // The controls are removed from panel1 before the lists are cleared, because
            // afterwards nothing refers to them and they would stay on screen.
            foreach (Panel panel in PanelList)
            {
                this.panel1.Controls.Remove(panel); 
                panel.Dispose();
            }
            foreach (TextBox textBox in textBoxList)
            {
                this.panel1.Controls.Remove(textBox); 
                textBox.Dispose();
            }

            textBoxList.Clear();
            PanelList.Clear();

            bitStrengthWatcher.Clear(); 
        }


        /// <summary>
        /// Manage the TextBox List 
        /// </summary>
        /// <param name="c">Append a character</param>
        public void AppendChar(char c)
        {
            TextBox textBox = CreateNewPwdTextBox();
            // The box shows the character itself, not a mask.
            textBox.Text = c.ToString();

            //Add character to the Indicator 
            bitStrengthWatcher.AppendChar(c); 
        }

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
            this.panel1 = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.AutoScroll = true;
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(434, 61);
            this.panel1.TabIndex = 0;
            // 
            // SecureShowPasswordControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "SecureShowPasswordControl";
            this.Size = new System.Drawing.Size(434, 61);
            this.ResumeLayout(false);
        }
    }
}
