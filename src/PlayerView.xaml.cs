using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MiningTimer
{
    /// <summary>
    /// Interaction logic for PlayerView.xaml
    /// </summary>
    public partial class PlayerView : UserControl
    {
        public PlayerView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Focuses the name box only for the AddPlayerName request and ignores other names.
        /// </summary>
        private void Focus_FocusRequested(object sender, FocusRequestedEventArgs e)
        {
            if (e.PropertyName == "AddPlayerName")
                txtPlayerName.Focus();
        }

        /// <summary>
        /// Clicking empty list space clears the selection.
        /// </summary>
        private void ListBox_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is ListBox listBox)
                listBox.UnselectAll();
        }

        /// <summary>
        /// The cast throws if the DataContext does not implement IRequestFocus.
        /// </summary>
        private void PlayerViewControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Register the focus requested event
            focusSource = (IRequestFocus)DataContext;
            focusSource.FocusRequested += Focus_FocusRequested;

            // Added on Loaded, so each extra Loaded adds one more identical sort.
            PlayerListBox.Items.SortDescriptions.Add(
                new System.ComponentModel.SortDescription("Name", System.ComponentModel.ListSortDirection.Ascending));
        }

        private IRequestFocus focusSource;

        /// <summary>
        /// Removes the handler that Loaded adds, so handlers don't pile up on the view model and
        /// keep old views alive.
        /// </summary>
        private void PlayerViewControl_Unloaded(object sender, RoutedEventArgs e)
        {
            focusSource.FocusRequested -= Focus_FocusRequested;
        }
    }
}
