/*
 * A timestamped action record: TimeStamp notifies bindings on every set, while StartAction is a
 * plain flag without notification.
 */
using System;

namespace MiningTimer
{
    public class TimeActionModel : BaseModel
    {
        private DateTime timeStamp;
        public DateTime TimeStamp 
        {
            get { return timeStamp; }
            set 
            {
                timeStamp = value;
                NotifyPropertyChanged("TimeStamp");
            }
        }
        public bool StartAction { get; set; }
    }
}
