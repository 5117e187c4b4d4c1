/*
 * Builds fade and rotation DoubleAnimations that find their target by element name, and rescales
 * an image file into a JPEG. The fade helpers set both the target name and the Opacity property,
 * so the result can go straight into a Storyboard begun against a scope where that name is
 * registered; the overloads without a time use half a second. ScaleImage asks scalePixelByWidth
 * for a width whose area fits a pixel budget, then decodes the image at that width and saves it.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;
using System.IO;
using System.Windows.Media.Imaging;

namespace GuiUtils
{
    public static class DrawingHelper
    {
        /// <summary>
        /// Einblenden
        /// </summary>
        public static DoubleAnimation OpacityInAnimation(string target)
        {
            return OpacityInAnimation(target, TimeSpan.FromSeconds(0.5));
        }
        /// <summary>
        /// Einblenden
        /// </summary>
        public static DoubleAnimation OpacityInAnimation(string target,TimeSpan time)
        {
            DoubleAnimation animation = new DoubleAnimation();
            animation.From = 0;
            animation.To = 1;

            animation.Duration = new Duration(time);

            Storyboard.SetTargetName(animation, target);
            Storyboard.SetTargetProperty(animation, new PropertyPath(FrameworkElement.OpacityProperty));
            return animation;
        }
        /// <summary>
        /// Turns from 180 to -180 but sets only the target name, so the caller must set the target
        /// property before a Storyboard can run it.
        /// </summary>
        public static DoubleAnimation ReverseRotationAnimation(string target, TimeSpan time)
        {
            DoubleAnimation animation = new DoubleAnimation();
            animation.From = 180;
            animation.To = -180;

            animation.Duration = new Duration(time);

            Storyboard.SetTargetName(animation, target);

            return animation;
        }
        public static DoubleAnimation OpacityOutAnimation(string target)
        {
            return OpacityOutAnimation(target, TimeSpan.FromSeconds(0.5));
        }
        public static DoubleAnimation OpacityOutAnimation(string target, TimeSpan time)
        {
            DoubleAnimation animation = new DoubleAnimation();
            animation.From = 1;
            animation.To = 0;

            animation.Duration = new Duration(time);
            Storyboard.SetTargetName(animation, target);
            Storyboard.SetTargetProperty(animation, new PropertyPath(FrameworkElement.OpacityProperty));
            return animation;
        }

        /// <summary>
        /// maxPixel limits the area, width times height, not a side; the returned Uri points at
        /// outPutFile, which must be an absolute path for the Uri constructor to accept it.
        /// </summary>
        public static Uri ScaleImage(Uri uri, string outPutFile, int maxPixel)
        {
            BitmapImage txBitmap = new BitmapImage(uri);
            Size newSize = scalePixelByWidth(txBitmap.PixelWidth, txBitmap.PixelHeight, maxPixel);

            // Decodes again only when the width must shrink; setting only DecodePixelWidth lets
            // the height follow the aspect ratio.
            if (txBitmap.PixelWidth != newSize.Width)
            {
                txBitmap = new BitmapImage();
                txBitmap.BeginInit();
                txBitmap.DecodePixelWidth = (int)newSize.Width;
                txBitmap.UriSource = uri;
                txBitmap.EndInit();
            }

            using (FileStream outStream = new FileStream(outPutFile, FileMode.Create))
            {
                JpegBitmapEncoder enc = new JpegBitmapEncoder();
                enc.FlipHorizontal = false;
                enc.FlipVertical = false;
                enc.QualityLevel = 80;
                enc.Rotation = Rotation.Rotate0;
                BitmapFrame frame = BitmapFrame.Create(txBitmap);
                enc.Frames.Add(frame);
                enc.Save(outStream);
            }
            return new Uri(outPutFile);
        }

        /// <summary>
        /// Steps the width down one pixel at a time and recomputes the height from the original
        /// ratio until the area fits. For 400 by 300 and maxPixel 100000 the ratio is 0.75, and the
        /// loop stops at 365 by 273.75, an area of 99918.75. An image that already fits comes back
        /// unchanged.
        /// </summary>
        private static Size scalePixelByWidth(double width, double height, int maxPixel)
        {
            double scale = height / width;
            while (width * height > maxPixel)
            {
                width--;
                height = width * scale;
            }
            return new Size(width, height);
        }
    }
}
