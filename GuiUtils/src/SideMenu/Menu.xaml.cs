/*
 * A vertical panel of Item children that keeps one of them as SelectedItem. SetSelectedItem
 * deselects the old entry and selects the new one. The mouse-down handler finds the child that
 * already marked itself selected and deselects the previous one.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GuiUtils.SideMenu
{
    public partial class Menu : StackPanel
    {
        public Item SelectedItem { get; set; }

        public Menu()
        {
            InitializeComponent();
        }

        public void SetSelectedItem(int index)
        {
            // The index must be in range and the child must be an Item; otherwise item is null and
            // the call fails.
            SetSelectedItem(Children[index] as Item);
        }

        public void SetSelectedItem(Item item)
        {
            if (item != SelectedItem)
            {
                if (SelectedItem != null)
                    SelectedItem.IsSelected = false;
                item.IsSelected = true;
                SelectedItem = item;
            }
        }

        private void m_stackPanel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The foreach cast throws if any child is not an Item.
            foreach (Item item in Children)
                if (item.IsSelected == true)
                {
                    if (item != SelectedItem)
                    {
                        if (SelectedItem != null)
                            SelectedItem.IsSelected = false;
                        SelectedItem = item;
                    }
                }
        }
    }
}
