/*
 * Exposes an event raised to request focus, carrying FocusRequestedEventArgs.
 */
namespace MiningTimer
{
    public interface IRequestFocus
    {
        event System.EventHandler<FocusRequestedEventArgs> FocusRequested;
    }
}
