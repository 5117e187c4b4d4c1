/*
 * A loading indicator that fades its image in, loops the resource storyboard named mystoryboard
 * while loading, and fades out on Stop. m_isLoading keeps repeated Start or Stop calls from
 * starting the storyboards twice. Storyboard_Completed restarts the loop after each pass only
 * while loading is still on.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace GuiUtils
{
    public partial class Loader : UserControl
    {
        public Loader()
        {
            this.InitializeComponent();

            // The fade animations find the image by this name when begun with this control as
            // scope, so it must be registered before they run.
            this.RegisterName("image", image);

            m_in = new Storyboard();
            m_in.Children.Add(DrawingHelper.OpacityInAnimation("image", TimeSpan.FromSeconds(0.3)));

            m_out = new Storyboard();
            m_out.Children.Add(DrawingHelper.OpacityOutAnimation("image", TimeSpan.FromSeconds(0.3)));
        }

        public ImageSource IconSource
        {
            get { return image.Source; }
            set { image.Source = value; }
        }
        public bool IsLoading { get { return m_isLoading; } }

        public void Start()
        {
            if (!IsLoading)
            {
                m_isLoading = true;
                (FindResource("mystoryboard") as Storyboard).Begin(this);
                m_in.Begin(this);
            }
        }
        public void Stop()
        {
            if (IsLoading)
            {
                m_isLoading = false;

                (FindResource("mystoryboard") as Storyboard).Remove();

                m_out.Begin(this);
            }
        }

        private Storyboard m_out;
        private Storyboard m_in;
        private bool m_isLoading;

        private void Storyboard_Completed(object sender, EventArgs e)
        {
            if (IsLoading)
                (FindResource("mystoryboard") as Storyboard).Begin(this);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        } 
    }
}
