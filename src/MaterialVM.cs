/*
 * Commands that add and remove rows in the session's material and consumable lists. Each change is
 * saved with WriteAppState right away. New rows get a placeholder name and default billing:
 * materials are billable, consumables are not.
 */
using System.Linq;

namespace MiningTimer
{
    public class MaterialVM : BaseModel
    {
        public SessionModel Session { get; set; }
        public RelayCommand AddMaterialCommand { get; set; }
        public RelayCommand RemoveMaterialCommand { get; set; }
        public RelayCommand AddConsumableCommand { get; set; }
        public RelayCommand RemoveConsumableCommand { get; set; }

        public MaterialVM()
        {
            Session = SessionModel.Instance;
            AddMaterialCommand = new RelayCommand(o => { AddMaterial(); }, 
                c => { return !Session.MaterialList.Any(m => string.IsNullOrEmpty(m.Name)); });
            RemoveMaterialCommand = new RelayCommand(o => { RemoveMaterial(); },
                c => { return Session.MaterialList.Any(m => m.Selected); });
            AddConsumableCommand = new RelayCommand(o => { AddConsumable(); },
                c => { return !Session.ConsumableList.Any(m => string.IsNullOrEmpty(m.Name)); });
            RemoveConsumableCommand = new RelayCommand(o => { RemoveConsumable(); },
                c => { return Session.ConsumableList.Any(m => m.Selected); });
        }

        private void AddMaterial()
        {
            Session.MaterialList.Add(new MaterialModel { IsConsumable = false, Billable = true, Name = "New Material" });
            Session.WriteAppState();
        }
        private void RemoveMaterial()
        {
            // The selected rows are copied into an array first, because removing items while
            // enumerating the live collection would throw.
            foreach (MaterialModel item in Session.MaterialList.Where(m => m.Selected).ToArray())
                Session.MaterialList.Remove(item);
            Session.WriteAppState();
        }
        private void AddConsumable()
        {
            Session.ConsumableList.Add(new MaterialModel { IsConsumable = true, Billable = false, Name = "New Consumable" });
            Session.WriteAppState();
        }
        /// <summary>
        /// This works like RemoveMaterial on the consumable list, and also saves after removal.
        /// </summary>
        private void RemoveConsumable()
        {
            foreach (MaterialModel item in Session.ConsumableList.Where(m => m.Selected).ToArray())
                Session.ConsumableList.Remove(item);
            Session.WriteAppState();
        }
    }
}
