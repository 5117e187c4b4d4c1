/*
 * Provides the title bar and caption buttons for a borderless ShadowedWindow. Elements nested in
 * the control are placed in an inner grid. Assigning MainWindow once connects the window: it calls
 * InitiResizer, makes m_move the drag element, copies the title and dims the title colour while
 * the window is inactive. check() keeps the min/max button's mode in step with the window state.
 * It runs on assignment, on each activation and while dragging with the left button held.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

namespace Backup
{
    /// <summary>
    /// Interaction logic for CustomWindowStyle.xaml
    /// </summary>
    [ContentProperty("Children")]
    [Localizability(LocalizationCategory.Ignore)]
    public partial class CustomWindowStyle : UserControl
    {
        private WindowStyles.ShadowedWindow m_mainWindow;

        /// <summary>
        /// Together with the ContentProperty attribute, this lets elements nested in XAML be
        /// serialized into m_grid instead of replacing the control's content.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
        public UIElementCollection Children
        {
            get { return m_grid.Children; }
        }

        public bool HasCloseBox
        {
            get
            {
                return m_closeBox.Visibility != Visibility.Collapsed;
            }
            set
            {
                if (value) m_closeBox.Visibility = Visibility.Visible;
                else m_closeBox.Visibility = Visibility.Collapsed;
            }
        }

        public bool HasMinimizeBox
        {
            get
            {
                return m_minBox.Visibility != Visibility.Collapsed;
            }
            set
            {
                if (value) m_minBox.Visibility = Visibility.Visible;
                else m_minBox.Visibility = Visibility.Collapsed;
            }
        }

        public bool HasMinimizeMaximizeBox
        {
            get
            {
                return m_minMaxBox.Visibility != Visibility.Collapsed;
            }
            set
            {
                if (value) m_minMaxBox.Visibility = Visibility.Visible;
                else m_minMaxBox.Visibility = Visibility.Collapsed;
            }
        }

        public WindowStyles.ShadowedWindow MainWindow
        {
            get { return m_mainWindow; }
            // The window can be set only once: a second assignment throws and the first window
            // stays. A null value is stored and then fails at the InitiResizer call.
            set
            {
                if (m_mainWindow != null)
                {
                    throw new Exception();
                }

                m_mainWindow = value;
                m_mainWindow.InitiResizer();
                m_mainWindow.WindowMoveElement = m_move;
                m_mainWindow.WindowStyle = WindowStyle.None;

                m_mainWindow.Deactivated += delegate(object _, EventArgs e) {
                    this.m_titleColor.Opacity = 0.8;
                };

                m_mainWindow.Activated += delegate(object _, EventArgs e)
                {
                    this.m_titleColor.Opacity = 1;
                };

                // The title is copied only here, so later changes to the window's Title don't
                // reach m_title; SetCustomTitle can replace it.
                m_title.Text = m_mainWindow.Title;

                m_mainWindow.Activated += delegate(object _, EventArgs e) {
                    check();
                };

                check();
            }
        }

        public void SetCustomTitle ( String title)
        {
            m_title.Text = title;
        }

        public CustomWindowStyle()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Requires MainWindow to be set. Maximized gives the button Minimize mode; any other
        /// state, Minimized included, gives Maximize mode.
        /// </summary>
        private void check()
        {
            if (m_mainWindow.WindowState == WindowState.Maximized)
                m_minMaxBox.Modus = MinMaxButton.ModusTyps.Minimize;
            else
                m_minMaxBox.Modus = MinMaxButton.ModusTyps.Maximize;
        }

        private void MinimizeButton_MouseDown(object sender, MouseButtonEventArgs e)
        {
            m_mainWindow.WindowState = WindowState.Minimized;
        }

        private void CloseButton_MouseDown(object sender, MouseButtonEventArgs e)
        {
            m_mainWindow.Close();
        }

        /// <summary>
        /// The current mode picks the action: Maximize mode maximises and switches to Minimize,
        /// while Minimize mode returns to Normal and switches back.
        /// </summary>
        private void m_minMaxBox_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (m_minMaxBox.Modus == MinMaxButton.ModusTyps.Maximize)
            {
                m_mainWindow.WindowState = WindowState.Maximized;
                m_minMaxBox.Modus = MinMaxButton.ModusTyps.Minimize;
            }
            else
            {
                m_mainWindow.WindowState = WindowState.Normal;
                m_minMaxBox.Modus = MinMaxButton.ModusTyps.Maximize;
            }
        }

        /// <summary>
        /// The window state is read again on each move with the left button down, so the button
        /// mode follows state changes made while dragging.
        /// </summary>
        private void m_move_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                check();
        }
    }
}
