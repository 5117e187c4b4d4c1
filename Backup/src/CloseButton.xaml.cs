/*
 * Supplies the code-behind for a close-button control. ButtonBrush sets one brush on all three
 * rectangles m_rect, m_rect1 and m_rect2, but its getter reads the brush back from m_rect1 alone.
 */
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;

namespace Backup
{
    /// <summary>
    /// Interaction logic for CloseButton.xaml
    /// </summary>
    public partial class CloseButton : UserControl
    {
        public Brush ButtonBrush
        {
            get
            {
                return m_rect1.Fill;
            }
            set
            {
                m_rect.Fill = value;
                m_rect1.Fill = value;
                m_rect2.Fill = value;
            }
        }

        public CloseButton()
        {
            InitializeComponent();
        }


    }
}
