/*
 * Contract for showing a dialog view model and awaiting its typed result.
 */
using System.Threading.Tasks;

namespace MiningTimer.Dialogs
{
	public interface IDialogService
	{
		Task<T> OpenDialog<T>(DialogVMBase<T> vm);
	}
}
