/*
 * Static helpers for starting a process, joining an array into readable text, decoding a bitmap at
 * a given size, and mapping the reported operating system version to a WindowsVersion value. Each
 * method stands alone and none keeps state.
 */
using System;
using System.Windows.Media.Imaging;

namespace GuiUtils
{
    public static class Helper
    {
        /// <summary>
        /// A generic handler shape whose second argument is typed instead of EventArgs.
        /// </summary>
        public delegate void Event<type>(object sender, type e);

        public static System.Diagnostics.Process CreateProcess(string process)
        {
            return CreateProcess(process, "");
        }
        /// <summary>
        /// Any exception from Process.Start is swallowed and null is returned; Process.Start can
        /// also return null when no new process is started, so callers must check the result.
        /// </summary>
        public static System.Diagnostics.Process CreateProcess(string process, string args)
        {
            System.Diagnostics.Process p = null;
            try
            {
                p = System.Diagnostics.Process.Start(process, args);
            }
            catch { }
            return p;
        }

        /// <summary>
        /// Wandelt eine Liste in einen Text um. z.B. {first,second,third} => first, second & third
        /// </summary>
        public static string ListToText<MyType>(MyType[] list)
        {
            // Joins items with commas and puts an ampersand before the last one. For {a, b, c},
            // index 0 adds a and a comma since 0 + 2 is not 3. Index 1 adds b and " & " since 1 +
            // 2 is 3, and index 2 adds c and nothing, giving "a, b & c". One item gives just that
            // item, and an empty array gives an empty string.
            string t = string.Empty;
            for (int i = 0; i < list.Length; i++)
            {
                t += list[i];
                if (i + 2 == list.Length)
                    t += " & ";
                else if (i + 1 != list.Length)
                    t += ", ";
            }
            return t;
        }
        /// <summary>
        /// Erstellt eine verkleineren Bitmap
        /// </summary>
        /// <param name="uri">Datei</param>
        /// <param name="width">Breite</param>
        /// <param name="height">Hoehe</param>
        /// <returns>Bitmap</returns>
        public static BitmapImage CreateBitmap(Uri uri, int width, int height)
        {
            // Setting both decode sizes gives exactly width by height pixels without keeping the
            // aspect ratio.
            BitmapImage image = new BitmapImage();
            image.BeginInit();
            image.DecodePixelHeight = height;
            image.DecodePixelWidth = width;
            image.UriSource = uri;
            image.EndInit();
            return image;
        }

        /// <summary>
        /// Gibt die Windowsversion zurück
        /// </summary>
        public static WindowsVersion GetOSVersion()
        {
            // On Win32Windows the minor number picks 95, 98 or Me, with build 2222 as 98SE. On
            // Win32NT the major number picks the family, and minor 0 splits 2000 from XP and Vista
            // from Windows7, so any 6.x above 6.0 reports Windows7. Other major numbers and other
            // platforms leave None.
            OperatingSystem os = Environment.OSVersion;
            Version v = os.Version;

            WindowsVersion win = WindowsVersion.None;
            if (os.Platform == PlatformID.Win32Windows)
            {
                switch (v.Minor)
                {
                    case 0:
                        win = WindowsVersion.Windows95;
                        break;
                    case 10:
                        if (v.Build == 2222)
                            win = WindowsVersion.Windows98SE;
                        else
                            win = WindowsVersion.Windows98;
                        break;
                    case 90:
                        win = WindowsVersion.WindowsMe;
                        break;
                }
            }
            else if (os.Platform == PlatformID.Win32NT)
            {
                switch (v.Major)
                {
                    case 3:
                        win = WindowsVersion.WindowsNT3_51;
                        break;
                    case 4:
                        win = WindowsVersion.WindowsNT4;
                        break;
                    case 5:
                        if (v.Minor == 0)
                            win = WindowsVersion.Windows2000;
                        else
                            win = WindowsVersion.WindowsXP;
                        break;
                    case 6:
                        if (v.Minor == 0)
                            win = WindowsVersion.WindowsVista;
                        else
                            win = WindowsVersion.Windows7;
                        break;
                }
            }
            return win;
        }
        /// <summary>
        /// None is the last member, so its value is 10; the enum's default value is Windows95, not
        /// None.
        /// </summary>
        public enum WindowsVersion
        {
            Windows95, Windows98, Windows98SE,
            WindowsMe, WindowsNT3_51, WindowsNT4,
            Windows2000, WindowsXP, WindowsVista,
            Windows7, None
        }
    }
}
