/*
 * A WPF window that exercises the GuiUtils controls and the SchirmfotoCommon buy dialog. The two
 * click handlers swap a plain text view and a UIList in the switcher, passing Back or Next as the
 * direction. The loader handler toggles between Start and Stop. The buy handler fills the language
 * and settings in schirmfoto.Constants and then opens TipWindow.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AbSettingsKeeper;
using AbSettingsKeeper.Managers;
using GuiUtils;
using SchirmfotoCommon;

namespace WpfExample
{
    /// <summary>
    /// A host app's part for GuiUtils and SchirmfotoCommon: the side menu switches two views, the
    /// command links start the loader and open the buy dialog.
    /// </summary>
    public partial class MainWindow : Window
    {
        readonly UIElement m_first = new TextBlock { Text = "The first view", Margin = new Thickness(10) };
        readonly UIList m_second = new UIList();

        [STAThread]
        static void Main()
        {
            new Application().Run(new MainWindow());
        }

        public MainWindow()
        {
            InitializeComponent();
            m_second.Items.Add(new TextBlock { Text = "First line of the second view" });
            m_second.Items.Add(new TextBlock { Text = "Second line of the second view" });
            // Selects the first side-menu entry when the window opens.
            m_menu.SetSelectedItem(0);
        }

        private void First_Click(object sender, EventArgs e)
        {
            m_switcher.ShowForm(m_first, FormSwitcher.MoveingTypes.Back);
        }

        private void Second_Click(object sender, EventArgs e)
        {
            m_switcher.ShowForm(m_second, FormSwitcher.MoveingTypes.Next);
        }

        private void Loader_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // IsLoading decides the toggle, so each mouse press either starts a stopped loader or
            // stops a running one.
            if (m_loader.IsLoading) m_loader.Stop();
            else m_loader.Start();
        }

        private void Buy_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The English language is found by culture code rather than by full name; First throws
            // when no language file in the lang folder has the code "en".
            schirmfoto.Constants.li = new AbFlexTrans.AbFlexTrans(AppDomain.CurrentDomain.BaseDirectory)
                .AllLanguages.First(l => l.LanguageCultureName == "en");
            // Both Constants fields are assigned before ShowIfNecessary runs, and the settings
            // persist under APPNAME in the Obrotia folder.
            schirmfoto.Constants.sk = new SettingsKeeper(ManagerType.Normal, schirmfoto.Constants.APPNAME, true);
            TipWindow.ShowIfNecessary(false);
        }
    }
}
