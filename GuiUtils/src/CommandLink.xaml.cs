/*
 * A user control that shows a title and an info line, each held in a string dependency property.
 * Each property's change callback copies the new value into a text element of the XAML layout:
 * m_text for Title and m_info for Info. Because the text is pushed by these callbacks, setting
 * either property in code, XAML, a binding or a style updates what is shown.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace GuiUtils
{
    public partial class CommandLink : UserControl
    {
        /// <summary>
        /// Registered with no default value, so the default is null and no callback runs for it;
        /// the info text element keeps its XAML content until Info is first set.
        /// </summary>
        public static DependencyProperty InfoProperty = DependencyProperty.Register(
                                                                "Info",
                                                                typeof(string),
                                                                typeof(CommandLink),
                                                                new PropertyMetadata(InfoCallback)
                                                                );

        public static DependencyProperty TitleProperty = DependencyProperty.Register(
                                                                "Title",
                                                                typeof(string),
                                                                typeof(CommandLink),
                                                                new PropertyMetadata(TitleCallback)
                                                                );

        /// <summary>
        /// A null value shows as empty text.
        /// </summary>
        private static void InfoCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as CommandLink).m_info.Text = Convert.ToString(e.NewValue);
        }
        public string Info
        {
            get { return (string)GetValue(InfoProperty); }
            set { SetValue(InfoProperty, value); }
        }

        /// <summary>
        /// Copies the new Title into m_text; Convert.ToString turns null into an empty string, so
        /// clearing Title blanks the text.
        /// </summary>
        private static void TitleCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as CommandLink).m_text.Text = Convert.ToString(e.NewValue);
        }
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public event EventHandler Click;

        /// <summary>
        /// InitializeComponent must run before any property value arrives, since both callbacks
        /// write into the text elements it creates.
        /// </summary>
        public CommandLink()
        {
            InitializeComponent();
        }
    }
}
