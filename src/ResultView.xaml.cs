/*
 * Code-behind that only loads the view's XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace MiningTimer
{
    public partial class ResultView : UserControl
    {
        public ResultView()
        {
            InitializeComponent();
        }
    }
}
