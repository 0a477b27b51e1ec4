/*
 * Code-behind for the favorites screen, with one list for favorites and one for players. It sorts
 * the favorites list by name, filters each list by the text typed in its box, and clears a box
 * when its clear button is clicked. Clicking a list clears its selection.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MiningTimer
{
    /// <summary>
    /// Interaction logic for FavoritePlayerView.xaml
    /// </summary>
    public partial class FavoritePlayerView : UserControl
    {
        public FavoritePlayerView()
        {
            InitializeComponent();
        }

        private void ListBox_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is ListBox listBox)
                listBox.UnselectAll();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The sort is applied to the view over the items, not to the bound collection, so the
            // order in Session is left as it is.
            FavoriteListBox.Items.SortDescriptions.Add(
                new System.ComponentModel.SortDescription("Name", System.ComponentModel.ListSortDirection.Ascending));
        }

        private void FilterBoxFavorite_TextChanged(object sender, TextChangedEventArgs e) {
            // Selection is dropped first so a now-hidden item is not left selected, where a
            // favorites command could still act on it.
            FavoriteListBox.SelectedIndex = -1;
            FavoriteListBox.Items.Filter = (o) => {
                // The predicate reads the box's text each time it runs. Empty text shows all
                // items. Otherwise it keeps case-insensitive substring matches, so "bo" keeps both
                // Bob and Jimbo.
                return (string.IsNullOrEmpty(FilterBoxFavorite.Text)) ? true : ((PlayerBaseModel)o).Name.IndexOf(FilterBoxFavorite.Text, StringComparison.OrdinalIgnoreCase) >= 0;
            };
        }

        private void FilterBoxPlayer_TextChanged(object sender, TextChangedEventArgs e) {
            PlayerListBox.SelectedIndex = -1;
            PlayerListBox.Items.Filter = (o) => {
                return (string.IsNullOrEmpty(FilterBoxPlayer.Text)) ? true : ((PlayerBaseModel)o).Name.IndexOf(FilterBoxPlayer.Text, StringComparison.OrdinalIgnoreCase) >= 0;
            };
        }

        private void ClearPlayerFilter_Click(object sender, RoutedEventArgs e) {
            // Setting the text raises TextChanged, which reinstalls a filter that passes every
            // item.
            FilterBoxPlayer.Text = string.Empty;
        }
        private void ClearFavoriteFilter_Click(object sender, RoutedEventArgs e) {
            FilterBoxFavorite.Text = string.Empty;
        }
    }
}
