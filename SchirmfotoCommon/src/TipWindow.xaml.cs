/*
 * A buy prompt that ShowIfNecessary opens as a modal dialog when forced or when isNecessary allows
 * it. The constructor fills its texts from the shared language table. A "yes" click opens the
 * payment URL. A "no" click stores the current time in the shared settings store, which keeps
 * isNecessary from showing the prompt again for an hour.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using AlbeLix;
using AbSettingsKeeper;
using AlbeLix.Internet;

namespace SchirmfotoCommon
{
    /// <summary>
    /// Interaction logic for TipWindow.xaml
    /// </summary>
    public partial class TipWindow : Window
    {
        public const string KEY_BUY_FORM_DATE = "schirmfoto.TipFormDate";
        public TipWindow()
        {
            // Must come before setLanguage and SetAdImage, which write to controls that
            // InitializeComponent creates.
            InitializeComponent();
            
            this.Title = "Schirmfoto";
            setLanguage();
            SetAdImage();
          
        }

        private int GetImageNo()
        {
            // Language names not starting with "german" yield 0 at once, and the stored selector
            // is neither read nor written.
            if (!schirmfoto.Constants.li.LanguageName.ToLowerInvariant().StartsWith("german"))
            {
                return 0;
            }

            int no = -1;
            try
            {
                 // A null entry or unparsable text throws here and is caught, so no stays at -1
                 // and is chosen anew below.
                 no = int.Parse(schirmfoto.Constants.sk.GetEntry("imageselector").Value);
            }
            catch (Exception)
            {
                // NOP;
            }
            if (no < 1)
            {
                // Millisecond runs 0 to 999, so this gives 1 to 4: for example, 537 % 4 = 1 gives
                // 2. Storing it keeps that choice on later calls.
                no = DateTime.Now.Millisecond % 4 + 1;
                schirmfoto.Constants.sk.SetEntry("imageselector", no);
            }

            return no;
        }

        private void SetAdImage()
        {          
            image3.Visibility = Visibility.Visible;                     
        }
    

        private void setLanguage()
        {
            m_info.Text = schirmfoto.Constants.li.GetEntry("schirmfoto.buy.main");

            m_yes.Title = schirmfoto.Constants.li.GetEntry("schirmfoto.buy.yes");
            m_yes.Info = schirmfoto.Constants.li.GetEntry("schirmfoto.buy.yes.desc");
            m_no.Title = schirmfoto.Constants.li.GetEntry("schirmfoto.buy.no");
        }


        private void m_yes_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            string url = schirmfoto.Constants.li.GetEntry("schirmfoto.pay");
            InternetTools.OpenURL(url);
            Close();
        }

        private void m_no_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Only this handler records a time. The yes path stores nothing, so it does not start
            // the one-hour pause.
            schirmfoto.Constants.sk.SetEntry(KEY_BUY_FORM_DATE, DateTime.Now);
            Close();
        }


        public static bool ShowIfNecessary(bool force)
        {
            // force skips the license and time checks. ShowDialog blocks until a handler calls
            // Close.
            if (force || isNecessary())
            {
                TipWindow w = new TipWindow();
                w.ShowDialog();
                return true;
            }

            return false;
        }

        private static bool isNecessary()
        {
            if (schirmfoto.Constants.GetLicenseType() == AlbeLix.Enums.LicenseTypeEnum.Plus)
            {
                return false;
            }

            SettingEntry e = schirmfoto.Constants.sk.GetEntry(KEY_BUY_FORM_DATE);
            if (e == null)
            {
                return true;
            }

            if (e.DateValue == null)
            {
                return true;
            }

            TimeSpan span = DateTime.Now - e.DateValue.Value;
            // Declining 61 minutes ago gives 1.02 > 1, so the prompt shows again; exactly 60
            // minutes does not.
            if (span.TotalHours > 1)
            {
                return true;
            }

            return false;
        }

    }
}
