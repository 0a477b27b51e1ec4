/*
 * Code-behind for the about window, which only loads its markup and closes itself when its close
 * button is clicked.
 */
using System.Windows;

namespace MiningTimer
{
    /// <summary>
    /// Interaction logic for AboutWindow.xaml
    /// </summary>
    public partial class AboutWindow : Window
    {
        public AboutWindow()
        {
            InitializeComponent();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
