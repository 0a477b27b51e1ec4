/*
 * Materials with change notification. MaterialBaseModel holds name, description, unit price,
 * billable flag and selection. MaterialModel adds quantity and billing figures and keeps
 * PriceTotal equal to Quantity times PricePerUnit by recomputing it whenever either value changes.
 * Properties marked XmlIgnore stay out of XML serialization, so selection, totals and billing
 * figures are not saved.
 */
using System.Xml.Serialization;

namespace MiningTimer
{
    public class MaterialBaseModel : BaseModel
    {
        /// <summary>
        /// IsSimple is not serialized, while IsConsumable is. The copy constructor sets IsSimple to
        /// false.
        /// </summary>
        [XmlIgnore]
        public bool? IsSimple { get; set; }
        public bool? IsConsumable { get; set; }

        private string name;

        public string Name
        {
            get { return name; }
            set
            {
                // Like most setters here, this raises the change notification only when the value
                // really changes.
                if (name != value)
                {
                    name = value;
                    NotifyPropertyChanged("Name");
                }
            }
        }

        private string description;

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

        private bool selected;

        [XmlIgnore]
        public bool Selected
        {
            get { return selected; }
            set
            {
                // Unlike the other setters, this one notifies even when the value is the same as
                // before.
                selected = value;
                NotifyPropertyChanged();
            }
        }

        private decimal pricePerUnit;

        public virtual decimal PricePerUnit
        {
            get { return pricePerUnit; }
            set
            {
                // Negative prices are silently ignored. Setting -5 keeps the old price and raises
                // no notification.
                if (value < 0)
                    return;

                if (pricePerUnit != value)
                {
                    pricePerUnit = value;
                    NotifyPropertyChanged("PricePerUnit");
                }
            }
        }

        private bool billable;

        public bool Billable
        {
            get { return billable; }
            set
            {
                if (billable != value)
                {
                    billable = value;
                    NotifyPropertyChanged("Billable");
                }
            }
        }
    }

    public class MaterialModel : MaterialBaseModel
    {
        private uint quantity;

        public uint Quantity
        {
            get { return quantity; }
            set
            {
                if (value < 0)
                    return;

                if (quantity != value)
                {
                    quantity = value;
                    NotifyPropertyChanged("Quantity");
                    // The total is recomputed after Quantity is stored, so UpdatePriceTotal reads
                    // the new quantity.
                    UpdatePriceTotal();
                }
            }
        }

        private decimal pricePerUnit;

        /// <summary>
        /// This override stores into MaterialModel's own field and, unlike the base version, also
        /// recomputes PriceTotal.
        /// </summary>
        public override decimal PricePerUnit
        {
            get { return pricePerUnit; }
            set
            {
                if (value < 0)
                    return;

                if (pricePerUnit != value)
                {
                    pricePerUnit = value;
                    NotifyPropertyChanged("PricePerUnit");
                    UpdatePriceTotal();
                }
            }
        }

        private decimal priceTotal;

        [XmlIgnore]
        public decimal PriceTotal
        {
            get { return priceTotal; }
            // Only UpdatePriceTotal sets this value. Because it is not serialized, it is rebuilt
            // when deserialization assigns Quantity and PricePerUnit through their setters.
            private set
            {
                if (priceTotal != value)
                {
                    priceTotal = value;
                    NotifyPropertyChanged("PriceTotal");
                }
            }
        }

        private bool useForBilling;

        public bool UseForBilling
        {
            get { return useForBilling; }
            set
            {
                if (useForBilling != value)
                {
                    useForBilling = value;
                    NotifyPropertyChanged("UseForBilling");
                }
            }
        }

        private decimal billingPercent;
        [XmlIgnore]
        public decimal BillingPercent
        {
            get { return billingPercent; }
            set
            {
                if (billingPercent != value)
                {
                    billingPercent = value;
                    NotifyPropertyChanged("BillingPercent");
                }
            }
        }

        private uint billingQty;

        [XmlIgnore]
        public uint BillingQty
        {
            get { return billingQty; }
            set
            {
                if (billingQty != value)
                {
                    billingQty = value;
                    NotifyPropertyChanged("BillingQty");
                }
            }
        }

        private uint taxQty;
        [XmlIgnore]
        public uint TaxQty
        {
            get { return taxQty; }
            set
            {
                if (taxQty != value)
                {
                    taxQty = value;
                    NotifyPropertyChanged("TaxQty");
                }
            }
        }

        public MaterialModel() { }
        /// <summary>
        /// This copies the base fields into a full material. Quantity starts at 0, so assigning
        /// PricePerUnit leaves PriceTotal at 0 until a quantity is set. The billing fields keep
        /// their defaults.
        /// </summary>
        public MaterialModel(MaterialBaseModel materialBase)
            : this()
        {
            IsSimple = false;
            IsConsumable = materialBase.IsConsumable;
            Name = materialBase.Name;
            Description = materialBase.Description;
            PricePerUnit = materialBase.PricePerUnit;
            Billable = materialBase.Billable;
        }

        private void UpdatePriceTotal()
        {
            // Quantity converts implicitly to decimal, so 12 units at 2.5 gives 30 in exact
            // decimal arithmetic.
            PriceTotal = Quantity * PricePerUnit;
        }
    }
}
