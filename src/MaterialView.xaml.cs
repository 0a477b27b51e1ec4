/*
 * Code-behind for the materials screen. Clicking a list clears its selection and keyboard focus.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace MiningTimer
{
    /// <summary>
    /// Interaction logic for MaterialView.xaml
    /// </summary>
    public partial class MaterialView : UserControl
    {
        public MaterialView()
        {
            InitializeComponent();
        }

        private void ListBox_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is ListBox listBox)
            {
                listBox.UnselectAll();
                // Focus is cleared as well, so no element in the list stays focused once the
                // selection is gone.
                Keyboard.ClearFocus();
            }
        }
    }
}
