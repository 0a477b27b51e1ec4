/*
 * Code-behind for one player entry. The remove button shows a confirmation popup, and the No
 * button hides it again.
 */
using System.Windows;
using System.Windows.Controls;

namespace MiningTimer
{
    /// <summary>
    /// Interaction logic for PlayerItemControl.xaml
    /// </summary>
    public partial class PlayerItemControl : UserControl
    {
        public PlayerItemControl()
        {
            InitializeComponent();
        }

        private void NoButton_Click(object sender, RoutedEventArgs e)
        {
            // SetCurrentValue changes Visibility without replacing any binding or style setter on
            // that property, so those stay in effect.
            RemovePopup.SetCurrentValue(UIElement.VisibilityProperty, Visibility.Hidden);
        }

        private void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
            RemovePopup.SetCurrentValue(UIElement.VisibilityProperty, Visibility.Visible);
        }
    }
}
