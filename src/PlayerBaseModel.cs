/*
 * Holds a player's name and skill with change notification for data binding; Name and SkillPercent
 * notify only on a real change, while Selected and IsSimple are runtime state kept out of the
 * saved XML.
 */
using System.Xml.Serialization;

namespace MiningTimer
{
    public class PlayerBaseModel : BaseModel
    {
        /// <summary>
        /// Only the runtime flag is excluded from the saved XML.
        /// </summary>
        [XmlIgnore]
        public bool? IsSimple { get; set; }

        private string name;

        public string Name
        {
            get { return name; }
            set
            {
                // The equality guard stops an assignment of the same value from raising a change
                // event.
                if (name != value)
                {
                    name = value;
                    NotifyPropertyChanged("Name");
                }
            }
        }

        private int skillPercent;

        public int SkillPercent
        {
            get { return skillPercent; }
            set
            {
                if (skillPercent != value)
                {
                    skillPercent = value;
                    NotifyPropertyChanged("SkillPercent");
                }
            }
        }

        private bool selected;

        [XmlIgnore]
        public virtual bool Selected
        {
            get { return selected; }
            set
            {
                // Selected has no equality guard, so each assignment notifies even when the value
                // is unchanged.
                selected = value;
                NotifyPropertyChanged("Selected");
            }
        }
    }
}
