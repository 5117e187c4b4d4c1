/*
 * Holds application-wide static values: executable paths derived from the running program's
 * folder, default menu texts, a list of excluded names, and the shared language, settings and
 * bug-report objects that TipWindow reads through li and sk. Those shared objects start as null,
 * so they must be assigned before any code reads them. GetLicenseType also updates Affiliate from
 * the application settings.
 */
using System;
using System.Windows;
using AlbeLix;
using AbFlexTrans;
using AbSettingsKeeper;
using AbBugReporter;

namespace schirmfoto
{
  public class Constants
    {
      /**
       * Constants that you should check/change before release:
       */
      public const string APPNAME = "schirmfoto"; // the application's name

      public const float APP_VERSION = 4.0f; // the application's current version
      public static string paramLaunch = "%1"; //the file name param (1st commandline argument)

      /// <summary>
      /// The directory of the running executable plus a fixed file name. An executable in a folder
      /// named App thus gives App\schirmfoto.main.exe in that same folder.
      /// </summary>
      public static string appPathLaunch = System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath) + "\\schirmfoto.main.exe"; // path of the main executable
      public static string zoomPathLaunch = System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath) + "\\schirmfoto.zoom.exe"; // path of the zoom executable
      /**
        * Language Keys
        */
      public const string JOBNAME = "Schirmfoto"; // this is the title of the message boxes
      /**
       *
       * MENU LANGUAGE ENTRIES
       */

      public static string menutext1="Take Screenshot of Full Desktop Area";
      public static string menutext2="Take Screenshot of Active Window";
     
      public static string menutext3 = "Show Icon in Application Title Bars";
      public static string menutext4 = "Load this application on Windows startup";
      public static string menutext5 = "About / Help / Info";
      public static string menutext6 = "Exit";
      public static string menutext7 = "Show Zoom";
      public static string menutext8 = "Take screenshot by selecting an own area";


      public static string APP_VERSION_DISPLAY = "2013";
      /// <summary>
      /// All four start as null and are not assigned in this class.
      /// </summary>
      public static AbFlexTrans.AbFlexTrans aft = null;
      public static AbFlexTrans.LanguageInfo li = null;
      public static AbSettingsKeeper.SettingsKeeper sk = null;
      public static AbBugReporter.BugReportManager br = null;

      public static string exceptions = "Doit.im;schirmfoto;Exportoptionen;Drucken;Media;VLC;CPU;Skype";
      /// <summary>
      /// Static initializers run in textual order, so exceptions must stay above this line. The
      /// split yields eight entries.
      /// </summary>
      public static string[]  exceptionsSplit = exceptions.Split(';');

    #region Licensing
        public static string Affiliate = APPNAME;

        public static AlbeLix.Enums.LicenseTypeEnum GetLicenseType()
        {
            AlbeLix.Enums.LicenseTypeEnum ret = AlbeLix.Enums.LicenseTypeEnum.Universal;

            // A null or empty override leaves Affiliate at APPNAME. Any other value replaces it.
            // The returned type is the Universal value set above in either case.
            if (SchirmfotoCommon.Properties.Settings.Default.OverrideAffiliate != null
                && !"".Equals(SchirmfotoCommon.Properties.Settings.Default.OverrideAffiliate))
            {
                Affiliate = SchirmfotoCommon.Properties.Settings.Default.OverrideAffiliate;
            }

            return ret;
        }

        public static Boolean IsPlus()
        {
            return false;
        }
        #endregion

    }
}
