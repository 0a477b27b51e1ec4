/*
 * Tests the material view model's add and remove commands for ores and consumables, the price
 * total, and that item edits and tax-rate changes are saved to the mission file.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace MiningTimer.Tests
{
    public class MaterialTests : SessionTest
    {
        private readonly MaterialVM vm = new MaterialVM();

        [Fact]
        public void AddAndRemoveOresAndConsumables()
        {
            vm.AddMaterialCommand.Execute(null);
            vm.AddMaterialCommand.Execute(null);
            vm.AddConsumableCommand.Execute(null);
            var ore = Session.MaterialList[0];
            // New ores default to billable and not consumable; new consumables are the reverse.
            Assert.Equal(("New Material", true, false), (ore.Name, ore.Billable, ore.IsConsumable));
            var consumable = Assert.Single(Session.ConsumableList);
            Assert.Equal(("New Consumable", false, true), (consumable.Name, consumable.Billable, consumable.IsConsumable));

            ore.Name = "";
            // Once an item of that kind has a blank or null name, adding another of that kind is
            // disabled.
            Assert.False(vm.AddMaterialCommand.CanExecute(null));
            consumable.Name = null;
            Assert.False(vm.AddConsumableCommand.CanExecute(null));

            // With nothing selected, removal is disabled.
            Assert.False(vm.RemoveMaterialCommand.CanExecute(null));
            ore.Selected = true;
            vm.RemoveMaterialCommand.Execute(null);
            Assert.Equal("New Material", Assert.Single(Session.MaterialList).Name);
            consumable.Selected = true;
            vm.RemoveConsumableCommand.Execute(null);
            Assert.Empty(Session.ConsumableList);
            // The removal is saved: the mission file no longer names the consumable.
            Assert.DoesNotContain("New Consumable", MissionText());
        }

        [Fact]
        public void QuantityAndPriceUpdateTotalAndSave()
        {
            vm.AddConsumableCommand.Execute(null);
            var consumable = Session.ConsumableList[0];

            consumable.Quantity = 12;
            Assert.Contains("<Quantity>12</Quantity>", MissionText());
            consumable.PricePerUnit = 2.5m;
            // The total is quantity times unit price: 12 × 2.5 = 30.
            Assert.Equal(30m, consumable.PriceTotal);
            Assert.Contains("<PricePerUnit>2.5</PricePerUnit>", MissionText());
        }

        [Fact]
        public void TaxRateChangeSavesAndOutOfRangeIsIgnored()
        {
            Session.TaxRate = 12;
            Assert.Contains("<TaxRate>12</TaxRate>", MissionText());

            // Both 101 and -1 are rejected without an exception, leaving the rate at 12.
            Session.TaxRate = 101;
            Session.TaxRate = -1;
            Assert.Equal(12m, Session.TaxRate);
        }
    }
}
