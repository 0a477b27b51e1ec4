/*
 * Tests saving and reloading a whole mission, resetting the session with NewMission, and how the
 * yes/no dialog view model records its answer.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using MiningTimer.Dialogs;
using Xunit;

namespace MiningTimer.Tests
{
    public class MissionTests : SessionTest
    {
        [Fact]
        public void WrittenMissionReadsBack()
        {
            var start = new DateTime(2026, 12, 1, 10, 0, 0);
            var bob = new PlayerModel { Name = "Bob", Index = 1, SkillPercent = 50 };
            // Bob has a closed one-hour start/stop pair and Ann only an open start, so after
            // reading Bob is inactive with one hour and Ann is active.
            bob.TimeActions.Add(new TimeActionModel { TimeStamp = start, StartAction = true });
            bob.TimeActions.Add(new TimeActionModel { TimeStamp = start.AddHours(1), StartAction = false });
            var ann = new PlayerModel { Name = "Ann", Index = 2, SkillPercent = 100 };
            ann.TimeActions.Add(new TimeActionModel { TimeStamp = start, StartAction = true });
            Session.PlayerList.Add(bob);
            Session.PlayerList.Add(ann);
            Session.CurrentPlayerIndex = 2;
            Session.MaterialList.Add(new MaterialModel { Name = "Iron", Quantity = 7, PricePerUnit = 2, UseForBilling = true });
            Session.ConsumableList.Add(new MaterialModel { Name = "Fuel", Quantity = 3, PricePerUnit = 5 });
            Session.MissionName = "Deep run";
            Session.TaxRate = 10;
            Session.WriteAppState();
            // NewMission replaces MissionFile, so the written file is kept here and restored
            // before reading.
            var saved = Session.MissionFile;

            Session.NewMission();
            Session.MissionFile = saved;
            Session.ReadAppState();

            Assert.Equal(("Deep run", 10m, 2), (Session.MissionName, Session.TaxRate, Session.CurrentPlayerIndex));
            // Players come back in a different order than they were added, with Ann first.
            Assert.Equal(new[] { "Ann", "Bob" }, Session.PlayerList.Select(p => p.Name));
            var readBob = Session.PlayerList[1];
            Assert.Equal((50, false, TimeSpan.FromHours(1)), (readBob.SkillPercent, readBob.Active, readBob.ActiveTime));
            Assert.True(Session.PlayerList[0].Active);
            var iron = Assert.Single(Session.MaterialList);
            // Billable and IsConsumable were never set on the inputs, yet Iron reads back billable
            // and not consumable and Fuel consumable; the totals are 7 × 2 = 14 and 3 × 5 = 15.
            Assert.Equal((7u, 14m, true, true, false), (iron.Quantity, iron.PriceTotal, iron.UseForBilling, iron.Billable, iron.IsConsumable));
            var fuel = Assert.Single(Session.ConsumableList);
            Assert.Equal((15m, true), (fuel.PriceTotal, fuel.IsConsumable));
        }

        [Fact]
        public void NewMissionEmptiesSession()
        {
            var old = Session.MissionFile;
            Session.PlayerList.Add(new PlayerModel { Name = "Bob" });
            Session.MaterialList.Add(new MaterialModel { Name = "Iron" });
            Session.ConsumableList.Add(new MaterialModel { Name = "Fuel" });
            Session.TaxRate = 5;
            Session.CurrentPlayerIndex = 1;

            Session.NewMission();

            Assert.Empty(Session.PlayerList);
            Assert.Empty(Session.MaterialList);
            Assert.Empty(Session.ConsumableList);
            Assert.Equal((0m, 0, null), (Session.TaxRate, Session.CurrentPlayerIndex, Session.SelectedPlayer));
            // A new mission gets a new MissionFile object whose name is Mission- followed by eight
            // digits, a dash and six digits.
            Assert.NotSame(old, Session.MissionFile);
            Assert.Matches(new Regex(@"^Mission-\d{8}-\d{6}\.dat$"), Session.MissionFile.FileName);
        }

        [Fact]
        public void YesNoDialogClosesWithAnswer()
        {
            var yes = new YesNoDialogVM("Sure?", "Title");
            var no = new YesNoDialogVM("Sure?", "Title");
            // The dialog is open as soon as it is constructed.
            Assert.True(yes.IsOpen);

            yes.YesCommand.Execute(null);
            no.NoCommand.Execute(null);

            // Either command closes the dialog and stores the matching answer.
            Assert.Equal((false, DialogResults.Yes), (yes.IsOpen, yes.DialogResult));
            Assert.Equal((false, DialogResults.No), (no.IsOpen, no.DialogResult));
        }
    }
}
