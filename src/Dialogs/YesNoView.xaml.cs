using System.Windows;
using System.Windows.Controls;

namespace MiningTimer.Dialogs
{
	/// <summary>
	/// Interaction logic for YesNoView.xaml
	/// </summary>
	public partial class YesNoView : UserControl
	{
		/// <summary>
		/// View shown through the DataTemplate for YesNoDialogVM in DialogUserControl.
		/// </summary>
		public YesNoView()
		{
			InitializeComponent();
		}
	}
}
