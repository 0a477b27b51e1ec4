/*
 * Possible outcomes a dialog can report; Undefined is first, so it is the default value.
 */
namespace MiningTimer.Dialogs
{
	public enum DialogResults { Undefined, Yes, No, OK, Cancel };

}
