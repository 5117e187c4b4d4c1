using System.Windows.Controls;
using System.Windows;

namespace Backup
{
    /// <summary>
    /// Interaction logic for MinMaxButton.xaml
    /// </summary>
    public partial class MinMaxButton : UserControl
    {
        public enum ModusTyps
        {
            Minimize,
            Maximize
        }

        private ModusTyps m_modus = ModusTyps.Maximize;

        /// <summary>
        /// The action the button offers: Maximize shows one square, Minimize (restore) two.
        /// CustomWindowStyle handles its MouseDown.
        /// </summary>
        public ModusTyps Modus
        {
            get { return m_modus; }
            set
            {
                m_modus = value;
                m_maximize.Visibility = value == ModusTyps.Maximize ? Visibility.Visible : Visibility.Collapsed;
                m_restore.Visibility = value == ModusTyps.Minimize ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public MinMaxButton()
        {
            InitializeComponent();
        }
    }
}
