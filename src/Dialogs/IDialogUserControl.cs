/*
 * Contract for a dialog control with a data context and awaitable display.
 */
using System.Threading.Tasks;

namespace MiningTimer.Dialogs
{
	public interface IDialogUserControl
	{
		bool? DialogResult { get; set; }
		object DataContext { get; set; }
		Task<bool?> ShowDialogAsync();
	}
}
