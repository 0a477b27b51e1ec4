/*
 * Hosts the main view model as its data context and implements the borderless window's own
 * title-bar behaviour: dragging, minimize, maximize and restore, close and an about box. The
 * dialog service is built from the window's DialogHost and ClientArea elements and handed to the
 * view model, so confirmation dialogs appear inside this window. Closing is intercepted while any
 * player is active.
 */
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;
using System.Linq;

namespace MiningTimer
{
    public partial class MainWindow : Window
    {
        private MainVM vm;
        private Dialogs.IDialogService _dialogService;

        public MainWindow()
        {
            InitializeComponent();
            // Built after InitializeComponent, since the named elements exist only from then on.
            _dialogService = new Dialogs.DialogService(DialogHost, ClientArea);
            vm = new MainVM(_dialogService);
            DataContext = vm;
        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // DragMove works only while the left button is down, hence the check.
                DragMove();
            }
        }

        private void MinimizeButton_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.MainWindow.WindowState = WindowState.Minimized;
        }

        private void MaximizeButton_Click(object sender, RoutedEventArgs e)
        {
            if (Application.Current.MainWindow.WindowState != WindowState.Maximized)
            {
                Application.Current.MainWindow.WindowState = WindowState.Maximized;
                // The maximize button and a title-bar double-click use the same toggle, so any
                // change to the maximized border belongs in both places.
                Application.Current.MainWindow.BorderThickness = new Thickness(7);
            }
            else
            {
                Application.Current.MainWindow.WindowState = WindowState.Normal;
                Application.Current.MainWindow.BorderThickness = new Thickness(0);
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private async void Window_Closing(object sender, CancelEventArgs e)
        {
            if (vm.Session.PlayerList.Any(p => p.Active))
            {
                // The close is cancelled before the await, because the Closing event completes as
                // soon as the dialog is awaited; a Yes answer then ends the application through
                // Shutdown.
                e.Cancel = true;
                var result = await _dialogService.OpenDialog<Dialogs.DialogResults>(new Dialogs.YesNoDialogVM("There are active players in the list. Are you sure?", "Close App"));
                e.Cancel = result == Dialogs.DialogResults.No;
                if (result == Dialogs.DialogResults.Yes)
                    Application.Current.Shutdown();
            }
        }

        private void InfoButton_Click(object sender, RoutedEventArgs e)
        {
            // The about window shares the main view model and is modal over this window; its
            // dialog result is discarded.
            var window = new AboutWindow { Owner = this, DataContext = vm };
            _ = window.ShowDialog();

        }

        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                if (Application.Current.MainWindow.WindowState != WindowState.Maximized)
                {
                    Application.Current.MainWindow.WindowState = WindowState.Maximized;
                    Application.Current.MainWindow.BorderThickness = new Thickness(7);
                }
                else
                {
                    Application.Current.MainWindow.WindowState = WindowState.Normal;
                    Application.Current.MainWindow.BorderThickness = new Thickness(0);
                }
            }
        }
    }
}
