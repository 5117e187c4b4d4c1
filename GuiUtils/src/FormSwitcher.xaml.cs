/*
 * Switches the form shown in the grid m_grid with an animated transition. Each show appends the
 * new form and disables the child that was on top before it. That child is animated out and
 * removed once its animation completes, while the new form animates in over it. Next slides both
 * to the left, Back to the right, and Opacity cross-fades them; slide distances come from this
 * control's rendered width. CurrentUIElement follows the last form actually added, since a form
 * already in the grid is neither added again nor animated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media;

namespace GuiUtils
{
    public partial class FormSwitcher : UserControl
    {
        public FormSwitcher()
        {
            InitializeComponent();
        }

        public enum MoveingTypes
        {
            Next,
            Back,
            Opacity
        }

        /// <summary>
        /// Null until the first form is shown; after that it is the last form added, even while its
        /// in-animation is still running.
        /// </summary>
        public UIElement CurrentUIElement { get; private set; }

        /// <summary>
        /// Show the next form on the grid
        /// </summary>
        public void ShowForm(UIElement form)
        {
            ShowForm(form, MoveingTypes.Next);
        }
        /// <summary>
        /// Show the next form on the grid
        /// </summary>
        public void ShowForm(UIElement form, MoveingTypes moveType)
        {
            bool changed = false;
            // Next is the default of the one-argument ShowForm; the default branch sends Opacity,
            // and any other value, to the fade.
            switch (moveType)
            {
                case MoveingTypes.Next: changed = showFormFromNext(form); break;
                case MoveingTypes.Back: changed = showFormFromBack(form); break;
                default: changed = showFormFromOpacity(form); break;
            }
            if (changed)
            {
                CurrentUIElement = form;
            }
        }
        #region Move animations
        private bool showFormFromOpacity(UIElement form)
        {
            bool changed = false;
            // A leaving form stays a child until its out-animation completes, so showing it again
            // during that time counts as already present and changes nothing.
            if (!m_grid.Children.Contains(form))
            {
                changed = true;
                m_grid.Children.Add(form);
                if (m_grid.Children.Count > 1)
                {
                    // The child added just before this form, which was on top until now; only that
                    // one is animated out.
                    UIElement old = m_grid.Children[m_grid.Children.Count - 2];
                    // Disabled so it takes no input while leaving, and re-enabled and its fade
                    // released on removal so the same element can be shown again later.
                    old.IsEnabled = false;
                    var outAnimation = new DoubleAnimation(1, 0, new Duration(TimeSpan.FromSeconds(0.2)));
                    // The handler captures old, so each transition removes exactly the element it
                    // animated.
                    outAnimation.Completed += (d, e) => { m_grid.Children.Remove(old); old.IsEnabled = true; old.BeginAnimation(OpacityProperty, null); };
                    old.BeginAnimation(OpacityProperty, outAnimation);
                }

                // With the default hold-at-end behaviour, the in-animation keeps Opacity at 1
                // after it finishes.
                DoubleAnimation inAnimation = new DoubleAnimation(0, 1, new Duration(TimeSpan.FromSeconds(0.2)));
                form.BeginAnimation(OpacityProperty, inAnimation);
            }
            return changed;
        }
        private bool showFormFromNext(UIElement form)
        {
            bool changed = false;
            if (!m_grid.Children.Contains(form))
            {
                changed = true;
                m_grid.Children.Add(form);
                if (m_grid.Children.Count > 1)
                {
                    UIElement old = m_grid.Children[m_grid.Children.Count - 2];
                    old.IsEnabled = false;
                    // With a width of 600, the old form moves from 0 to -600 while the new one
                    // moves from 600 to 0, so both travel left together for half a second. Before
                    // the first layout the width is 0 and neither moves visibly.
                    var outAnimation = new DoubleAnimation(0, 0 - this.RenderSize.Width, new Duration(TimeSpan.FromSeconds(0.5)));
                    // Resetting to Identity drops the offset the held animation left on the
                    // transform, so the form appears in place if it is shown again.
                    outAnimation.Completed += (d, e) => { m_grid.Children.Remove(old); old.IsEnabled = true; old.RenderTransform = Transform.Identity; };
                    outAnimation.EasingFunction = new QuinticEase() { EasingMode = EasingMode.EaseOut };
                    TranslateTransform oldTransform = new TranslateTransform();
                    old.RenderTransform = oldTransform;
                    old.RenderTransformOrigin = new Point(0.0, 0.0);
                    oldTransform.BeginAnimation(TranslateTransform.XProperty, outAnimation);
                }

                // A new TranslateTransform replaces whatever RenderTransform the form had, so each
                // show starts from the right edge.
                DoubleAnimation inAnimation = new DoubleAnimation(this.RenderSize.Width, 0, new Duration(TimeSpan.FromSeconds(0.5)));
                inAnimation.EasingFunction = new QuinticEase() { EasingMode = EasingMode.EaseOut };

                TranslateTransform transform = new TranslateTransform();
                form.RenderTransform = transform;
                form.RenderTransformOrigin = new Point(0.0, 0.0);
                transform.BeginAnimation(TranslateTransform.XProperty, inAnimation);
            }
            return changed;
        }
        private bool showFormFromBack(UIElement form)
        {
            bool changed = false;
            if (!m_grid.Children.Contains(form)) 
            {
                changed = true;
                m_grid.Children.Add(form);
                if (m_grid.Children.Count > 1)
                {
                    UIElement old = m_grid.Children[m_grid.Children.Count - 2];
                    old.IsEnabled = false;
                    // Mirror of the Next case: the old form moves from 0 to plus the width and the
                    // new one enters from minus the width, so both travel right.
                    var outAnimation = new DoubleAnimation(0, this.RenderSize.Width, new Duration(TimeSpan.FromSeconds(0.5)));
                    outAnimation.Completed += (d, e) => { m_grid.Children.Remove(old); old.IsEnabled = true; old.RenderTransform = Transform.Identity; };
                    outAnimation.EasingFunction = new QuinticEase() { EasingMode = EasingMode.EaseOut };
                    TranslateTransform oldTransform = new TranslateTransform();
                    old.RenderTransform = oldTransform;
                    old.RenderTransformOrigin = new Point(0.0, 0.0);
                    oldTransform.BeginAnimation(TranslateTransform.XProperty, outAnimation);
                }
                DoubleAnimation inAnimation = new DoubleAnimation(0 - this.RenderSize.Width, 0, new Duration(TimeSpan.FromSeconds(0.5)));
                inAnimation.EasingFunction = new QuinticEase() { EasingMode = EasingMode.EaseOut };

                TranslateTransform transform = new TranslateTransform();
                form.RenderTransform = transform;
                form.RenderTransformOrigin = new Point(0.0, 0.0);
                transform.BeginAnimation(TranslateTransform.XProperty, inAnimation);
            }
            return changed;
        }
        #endregion
    }
}
