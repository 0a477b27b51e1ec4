/*
 * Event data naming a property whose control should take focus, such as AddPlayerName.
 */
using System;

namespace MiningTimer
{
    public class FocusRequestedEventArgs : EventArgs
    {
        public FocusRequestedEventArgs(string propertyName) { PropertyName = propertyName; }
        public string PropertyName { get; private set; }
    }
}
