using System.Windows.Controls;
using System.Windows;

namespace Backup
{
    /// <summary>
    /// Interaction logic for MinimizeButton.xaml
    /// </summary>
    public partial class MinimizeButton : UserControl
    {
        /// <summary>
        /// Purely visual; CustomWindowStyle handles its MouseDown to minimize the window.
        /// </summary>
        public MinimizeButton()
        {
            InitializeComponent();
        }


    }
}
