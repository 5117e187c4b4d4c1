/*
 * Starts the WPF program: Main runs an App, and its OnStartup sets everything up in order. It
 * configures log4net and sends unhandled exceptions from both the UI dispatcher and the app domain
 * to AppHelpers.ReportBug. It then sets the language whose culture code matches the user's UI
 * culture. Last it builds the main window, whose title is read from ThisApp.Language.Instance
 * after SetLanguage has run.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using AbBugReporter;
using AbFlexTrans;
using AlbeLix.Enums;
using Backup;
using log4net;
using log4net.Config;
using ThisApp;
using WindowStyles;

namespace Schirmfotouploader
{
    /// <summary>
    /// The program's start: sets up the log, the bug report and the language, then opens the main
    /// window.
    /// </summary>
    public class App : Application
    {
        public static BugReportManager BugReporter = new BugReportManager();

        public static LicenseTypeEnum LicenseType
        {
            get { return schirmfoto.Constants.GetLicenseType(); }
        }

        [STAThread]
        public static void Main()
        {
            new App().Run();
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // BasicConfigurator gives log4net a console appender with a default layout before
            // Log.Logger is fetched.
            BasicConfigurator.Configure();
            Log.Logger = LogManager.GetLogger(typeof(App));
            DispatcherUnhandledException += (sender, args) => AppHelpers.ReportBug(args.Exception);
            AppDomain.CurrentDomain.UnhandledException += (sender, args) => AppHelpers.ReportBug((Exception)args.ExceptionObject);

            // The language of the user's culture; SetLanguage falls back to German without one.
            LanguageInfo language = AppHelpers.GetLanguages().FirstOrDefault
                (l => l.LanguageCultureName == CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
            AppHelpers.SetLanguage(language != null ? language.LanguageName : null);

            ShadowedWindow window = new ShadowedWindow { Title = ThisApp.Language.Instance.Title, Width = 640, Height = 400 };
            CustomWindowStyle style = new CustomWindowStyle();
            // The CustomWindowStyle is the window's content and also holds a reference back to the
            // window through its MainWindow property.
            window.Content = style;
            style.MainWindow = window;
            MainWindow = window;
            window.Show();
        }
    }
}
