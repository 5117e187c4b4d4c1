/*
 * A side-menu entry showing text and an icon, with a selected rectangle and a mouse-over rectangle
 * whose fill and stroke are exposed as plain properties. Selecting plays the Select storyboard
 * from the resources and raises Click; deselecting plays Unselect. In toggle mode, the default, a
 * mouse-down on an unselected entry sets IsSelected, and the entry stays selected until something
 * sets it false. With toggle mode off, mouse-down plays Select and raises Click and mouse-up plays
 * Unselect, so the entry acts as a button and IsSelected stays false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media;
using System.Windows.Input;

namespace GuiUtils.SideMenu
{
    public partial class Item : UserControl
    {
        public static DependencyProperty TextProperty = DependencyProperty.Register(
                                                                "Text",
                                                                typeof(string),
                                                                typeof(Item),
                                                                new PropertyMetadata(TextCallback)
                                                                );
        /// <summary>
        /// Calls ToString on the new value, so Text must not be set to null.
        /// </summary>
        private static void TextCallback(DependencyObject d,DependencyPropertyChangedEventArgs e)
        {
            (d as Item).m_text.Text = e.NewValue.ToString();
        }

        /// <summary>
        /// Raised with null EventArgs, so handlers must not read e.
        /// </summary>
        public event EventHandler Click;

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
        /// <summary>
        /// These wrappers pass straight through to child elements and are not dependency
        /// properties, so they cannot be binding targets and work only after InitializeComponent.
        /// </summary>
        public ImageSource Image
        {
            get { return m_icon.Source; }
            set { m_icon.Source = value; }
        }
        public Brush TextForeground
        {
            get { return m_text.Foreground; }
            set { m_text.Foreground = value; }
        }

        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Bindable(true)]
        public Brush SelectedBackground
        {
            get { return m_selectedRect.Fill; }
            set { m_selectedRect.Fill = value; }
        }

        [System.ComponentModel.Bindable(true)]
        [System.ComponentModel.Category("Appearance")]
        public Brush SelectedBorderBrush
        {
            get { return m_selectedRect.Stroke; }
            set { m_selectedRect.Stroke = value; }
        }
        [System.ComponentModel.TypeConverter(typeof(System.Windows.LengthConverter))]
        public double SelectedBordereThickness
        {
            get { return m_selectedRect.StrokeThickness; }
            set { m_selectedRect.StrokeThickness = value; }
        }

        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Bindable(true)]
        public Brush MouseOverBackground
        {
            get { return m_mouseOverRect.Fill; }
            set { m_mouseOverRect.Fill = value; }
        }

        [System.ComponentModel.Bindable(true)]
        [System.ComponentModel.Category("Appearance")]
        public Brush MouseOverBorderBrush
        {
            get { return m_mouseOverRect.Stroke; }
            set { m_mouseOverRect.Stroke = value; }
        }
        [System.ComponentModel.TypeConverter(typeof(System.Windows.LengthConverter))]
        public double MouseOverBordereThickness
        {
            get {return m_mouseOverRect.StrokeThickness;}
            set {m_mouseOverRect.StrokeThickness = value;}
        }

        public bool ToggleMode { get; set; }

        public Item()
        {
            ToggleMode = true;

            this.InitializeComponent();
        }

        private bool m_isSelected;
        public bool IsSelected
        {
            get
            {
                return m_isSelected;
            }
            set
            {
                // True plays Select and raises Click each time, even for an entry already
                // selected. m_isSelected is stored only afterwards, so a Click handler still reads
                // the old value.
                if (value) { 
                    SelectStoryboard();
                    if (Click != null)
                       Click(this, null);
                }
                else
                    UnselectStoryboard();
                m_isSelected = value;
            }
        }

        public void SelectStoryboard()
        {
            (this.FindResource("Select") as Storyboard).Begin(this);
        }
        public void UnselectStoryboard()
        {
            (this.FindResource("Unselect") as Storyboard).Begin(this);
        }

        private void Rectangle_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Mouse-downs on an entry that is already selected are ignored.
            if (!IsSelected)
            {
                if (ToggleMode)
                    IsSelected = true;
                else
                {
                    SelectStoryboard();
                    if (Click != null)
                        Click(this, null);
                }
            }
        }

        private void Rectangle_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Only in button mode; there IsSelected stays false, so this undoes the Select played
            // on mouse-down.
            if (!IsSelected && !ToggleMode)
            {
                UnselectStoryboard();
            }
        }
    }
}
