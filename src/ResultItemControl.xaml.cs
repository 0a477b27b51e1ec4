/*
 * Code-behind that only loads the control's XAML layout.
 */
using System.Windows.Controls;

namespace MiningTimer
{
    public partial class ResultItemControl : UserControl
    {
        public ResultItemControl()
        {
            InitializeComponent();
        }
    }
}
