using System.Windows;
using System.Windows.Input;

namespace WindowStyles
{
    /// <summary>
    /// A window that draws its own chrome: it stays resizable without the system border and is
    /// moved by dragging WindowMoveElement.
    /// </summary>
    public class ShadowedWindow : Window
    {
        private UIElement m_windowMoveElement;

        /// <summary>
        /// Dragging this element with the left button moves the window.
        /// </summary>
        public UIElement WindowMoveElement
        {
            get { return m_windowMoveElement; }
            set
            {
                if (m_windowMoveElement != null)
                    m_windowMoveElement.MouseLeftButtonDown -= moveElement_MouseLeftButtonDown;
                m_windowMoveElement = value;
                m_windowMoveElement.MouseLeftButtonDown += moveElement_MouseLeftButtonDown;
            }
        }

        /// <summary>
        /// Keeps the window resizable once WindowStyle is None: a resize grip at its lower right.
        /// </summary>
        public void InitiResizer()
        {
            ResizeMode = ResizeMode.CanResizeWithGrip;
        }

        private void moveElement_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
