/*
 * Tests how CalculateResult splits each material among the company, corporation tax, the players
 * and a remainder, both when consumable costs stay below the billing materials' value and when
 * they exceed it.
 */
using System.Linq;
using Xunit;

namespace MiningTimer.Tests
{
    public class ResultTests : SessionTest
    {
        private readonly PlayerModel a = Timed("A", 100, 0, 60);
        private readonly PlayerModel b = Timed("B", 100, 0, 180);
        private readonly MaterialModel fuel = new MaterialModel { Name = "Fuel", Quantity = 3, PricePerUnit = 15, IsConsumable = true };

        /// <summary>
        /// A and B have 60 and 180 minutes, so the active-percent update gives them 25% and 75% of
        /// the shared units.
        /// </summary>
        public ResultTests()
        {
            Session.PlayerList.Add(a);
            Session.PlayerList.Add(b);
            Session.UpdatePlayerActivePercent();
            Session.MaterialList.Add(new MaterialModel { Name = "Iron", Quantity = 100, PricePerUnit = 2, Billable = true, UseForBilling = true });
            Session.MaterialList.Add(new MaterialModel { Name = "Gold", Quantity = 10, PricePerUnit = 10, Billable = true, UseForBilling = true });
            Session.MaterialList.Add(new MaterialModel { Name = "Stone", Quantity = 9, PricePerUnit = 1, Billable = true });
            Session.ConsumableList.Add(fuel);
            Session.TaxRate = 10;
        }

        private static uint[] Quantities(PlayerModel p)
        {
            return p.Results.Select(r => r.Quantity).ToArray();
        }

        /// <summary>
        /// Each unit of every material must land with exactly one recipient, so the five quantities
        /// sum to the material's total.
        /// </summary>
        private void AssertAllShared()
        {
            for (int i = 0; i < Session.MaterialList.Count; i++)
            {
                var shared = new[] { Session.Company, Session.CorpTax, a, b, Session.Remainder }.Sum(p => p.Results[i].Quantity);
                Assert.Equal(Session.MaterialList[i].Quantity, shared);
            }
        }

        [Fact]
        public void CostsBelowSalesAreBilledByShareThenTaxedAndShared()
        {
            // Fuel costs 3 × 15 = 45 against 300 of billing materials, so the company takes 15%:
            // 15 Iron, 1.5 Gold becoming 2, no Stone. Tax of 10% on 85, 8 and 9 gives 9, 1 and 1;
            // A and B split 76, 7 and 8 at 1:3, and the one Gold left over goes to Remainder.
            Session.CalculateResult();

            Assert.False(Session.Company.IsWarning);
            Assert.Contains("45.00", Session.Company.Name);
            Assert.Equal(new uint[] { 15, 2, 0 }, Quantities(Session.Company));
            Assert.Equal(new uint[] { 9, 1, 1 }, Quantities(Session.CorpTax));
            Assert.Equal(new uint[] { 19, 1, 2 }, Quantities(a));
            Assert.Equal(new uint[] { 57, 5, 6 }, Quantities(b));
            Assert.Equal(new uint[] { 0, 1, 0 }, Quantities(Session.Remainder));
            // A's value is 19 × 2 + 1 × 10 + 2 × 1 = 50, and Remainder's single Gold is worth 10.
            Assert.Equal((10m, 50m), (Session.Remainder.ResultPriceSum, a.ResultPriceSum));
            AssertAllShared();
        }

        [Fact]
        public void CostsAboveSalesBillEveryBillableUnitAndWarn()
        {
            fuel.Quantity = 100;

            // Costs of 100 × 15 = 1500 exceed the 300 in sales, so the company takes every unit of
            // Iron and Gold and warns, and only Stone is taxed and shared.
            Session.CalculateResult();

            Assert.True(Session.Company.IsWarning);
            Assert.Equal(new uint[] { 100, 10, 0 }, Quantities(Session.Company));
            Assert.Equal(new uint[] { 0, 0, 1 }, Quantities(Session.CorpTax));
            Assert.Equal(new uint[] { 0, 0, 2 }, Quantities(a));
            AssertAllShared();
        }
    }
}
