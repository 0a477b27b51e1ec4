/*
 * A bindable result entry that holds a name, description, quantity and total price, raising a
 * change notification only when a property's value actually changes.
 */
namespace MiningTimer
{
    public class ResultModel : BaseModel
    {
        private string name;
        private string description;
        /// <summary>
        /// The quantity is unsigned, so it can't go below zero.
        /// </summary>
        private uint quantity;
        /// <summary>
        /// The total is a decimal, which keeps money sums free of binary rounding.
        /// </summary>
        private decimal priceTotal;

        public string Name
        {
            get { return name; }
            set
            {
                if (name != value)
                {
                    name = value;
                    NotifyPropertyChanged("Name");
                }
            }
        }
        public string Description
        {
            get { return description; }
            set
            {
                if (description != value)
                {
                    description = value;
                    NotifyPropertyChanged("Description");
                }
            }
        }
        public uint Quantity
        {
            get { return quantity; }
            set
            {
                if (quantity != value)
                {
                    quantity = value;
                    NotifyPropertyChanged("Quantity");
                }
            }
        }        
        public decimal PriceTotal
        {
            get { return priceTotal; }
            set
            {
                if (priceTotal != value)
                {
                    priceTotal = value;
                    NotifyPropertyChanged("PriceTotal");
                }
            }
        }
    }
}
