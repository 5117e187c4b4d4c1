using System.Windows.Controls;
using System.Windows;
using System.Windows.Media.Animation;

namespace GuiUtils
{
    public class UIList : ScrollViewer
    {
        /// <summary>
        /// Items depends on Content staying the StackPanel set in the constructor.
        /// </summary>
        public StackPanel StackPanel
        {
            get { return Content as StackPanel; }
        }

        public UIElementCollection Items
        {
            get { return StackPanel.Children; }
        }

        public UIList()
        {
            Content = new StackPanel();
            StackPanel.Orientation = Orientation.Vertical;
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            // The scroll bar width is taken as the last width minus the viewport. For example, 300
            // and 283 give 17, so a resize to 400 pins items to 383. Before the first layout there
            // is no viewport yet, and a shown scroll bar takes the system's width.
            double scrollerWidth = ViewportWidth > 0 ? sizeInfo.PreviousSize.Width - ViewportWidth
                : (ComputedVerticalScrollBarVisibility == Visibility.Visible ? SystemParameters.VerticalScrollBarWidth : 0);
            RefreshContentSize(sizeInfo.NewSize.Width - scrollerWidth);
        }

        public void RefreshContentSize(double width)
        {
            foreach (FrameworkElement item in Items)
            {
                // Equal min and max pin each item to exactly the given width. Every item must be a
                // FrameworkElement.
                item.MinWidth = width;
                item.MaxWidth = width;
            }
        }
        public void RefreshContentSize()
        {
            RefreshContentSize(ViewportWidth);
        }
    }
}
