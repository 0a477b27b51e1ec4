/*
 * Code-behind for the favorites view: three list boxes, each with its own text filter, a name sort
 * on the favorites list, and selection clearing. Filtering and sorting act on each list's Items
 * view, not on the underlying collections.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MiningTimer
{
  /// <summary>
  /// Interaction logic for FavoriteMaterialView.xaml
  /// </summary>
  public partial class FavoriteMaterialView : UserControl
  {
    public FavoriteMaterialView()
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
      // Sorts the favorites view by Name ascending; the session collection keeps its own order.
      FavoriteListBox.Items.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
    }

    private void FilterBoxFavorite_TextChanged(object sender, TextChangedEventArgs e)
    {
      // The selection is cleared before refiltering so that no item hidden by the new filter stays
      // selected. The filter keeps items whose Name contains the typed text, ignoring case; for
      // example, "ore" matches "Iron Ore". Empty text shows every item, and each item must be a
      // MaterialBaseModel.
      FavoriteListBox.SelectedIndex = -1;
      FavoriteListBox.Items.Filter = o => string.IsNullOrEmpty(FilterBoxFavorite.Text) ||
        ((MaterialBaseModel)o).Name.IndexOf(FilterBoxFavorite.Text, StringComparison.OrdinalIgnoreCase) >= 0;
    }

    private void FilterBoxMaterial_TextChanged(object sender, TextChangedEventArgs e)
    {
      MaterialListBox.SelectedIndex = -1;
      MaterialListBox.Items.Filter = o => string.IsNullOrEmpty(FilterBoxMaterial.Text) ||
        ((MaterialBaseModel)o).Name.IndexOf(FilterBoxMaterial.Text, StringComparison.OrdinalIgnoreCase) >= 0;
    }

    private void ClearMaterialFilter_Click(object sender, RoutedEventArgs e)
    {
      // Emptying the text raises TextChanged, which resets the filter to show every item.
      FilterBoxMaterial.Text = string.Empty;
    }

    private void ClearFavoriteFilter_Click(object sender, RoutedEventArgs e)
    {
      FilterBoxFavorite.Text = string.Empty;
    }

    private void FilterBoxConsumable_TextChanged(object sender, TextChangedEventArgs e)
    {
      ConsumableListBox.SelectedIndex = -1;
      ConsumableListBox.Items.Filter = o => string.IsNullOrEmpty(FilterBoxConsumable.Text) ||
        ((MaterialBaseModel)o).Name.IndexOf(FilterBoxConsumable.Text, StringComparison.OrdinalIgnoreCase) >= 0;
    }

    private void ClearConsumableFilter_Click(object sender, RoutedEventArgs e)
    {
      FilterBoxConsumable.Text = string.Empty;
    }
  } // class FavoriteMaterialView
} // namespace MiningTimer
