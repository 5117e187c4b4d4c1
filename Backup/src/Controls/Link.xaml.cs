using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Backup.Controls
{
    /// <summary>
    /// Interaction logic for Link.xaml
    /// </summary>
    public partial class Link : UserControl
    {
        public static DependencyProperty TextProperty
            = DependencyProperty.Register
            ("Text", typeof(string), typeof(Link), new PropertyMetadata(TextCallback));

        public event EventHandler Click;

        /// <summary>
        /// The font size is copied only when Text changes; later FontSize changes don't reach the
        /// text. While the mouse is over the text it keeps the hover's +2. A null Text shows as
        /// empty text.
        /// </summary>
        private static void TextCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Link l = (Link)d;
            l.m_text.Text = Convert.ToString(e.NewValue);
            l.m_text.FontSize = l.FontSize + (l.m_text.IsMouseOver ? 2 : 0);
        }

        public string Text
        {
            get
            {
                return (string)GetValue(TextProperty);
            }
            set
            {
                SetValue(TextProperty, value);
            }
        }

        public Link()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fires on any mouse button.
        /// </summary>
        private void m_text_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (Click != null) Click(this, new EventArgs());
        }

        private void m_text_MouseEnter(object sender, MouseEventArgs e)
        {
            // Must stay paired with the -2 on leave, or the size drifts with each hover.
            m_text.FontSize += 2;

            Cursor = Cursors.Hand;
        }

        private void m_text_MouseLeave(object sender, MouseEventArgs e)
        {
            m_text.FontSize -= 2;

            Cursor = Cursors.Arrow;
        }
    }
}
