/*
 * Tests the player view model against the shared session: adding with name and skill checks,
 * removing with renumbering, editing name, skill and time stamps with revert on bad input,
 * selection keywords, start and stop, and the time and share figures computed from time actions.
 */
using System;
using System.Linq;
using Xunit;

namespace MiningTimer.Tests
{
    public class PlayerTests : SessionTest
    {
        private readonly PlayerVM vm = new PlayerVM();

        /// <summary>
        /// Goes through the add fields and command as the view would, then finds the new player by
        /// name.
        /// </summary>
        private PlayerModel Add(string name, int skill = 100)
        {
            vm.AddPlayerName = name;
            vm.AddSkillPercent = skill;
            vm.AddPlayerCommand.Execute(null);
            return Session.PlayerList.Single(p => p.Name == name);
        }

        [Fact]
        public void AddPlayerCommandAddsPlayerAndWritesMission()
        {
            var player = Add("Alice", 80);

            Assert.Equal(("Alice", 80, 1), (player.Name, player.SkillPercent, player.Index));
            Assert.Contains("<Name>Alice</Name>", MissionText());
            // A successful add resets the input fields to an empty name and a skill of 100.
            Assert.Equal(("", 100), (vm.AddPlayerName, vm.AddSkillPercent));
        }

        [Fact]
        public void NameInUseAndSkillOutOfRangeAreRefused()
        {
            Add("Alice");

            // The name check ignores case and throws from the setter, and the command stays
            // disabled afterwards.
            Assert.Throws<ArgumentException>(() => vm.AddPlayerName = "aLICE");
            Assert.False(vm.AddPlayerCommand.CanExecute(null));
            // Executing the disabled command anyway adds no one.
            vm.AddPlayerCommand.Execute(null);
            Assert.Single(Session.PlayerList);

            vm.AddPlayerName = "Bob";
            Assert.Throws<ArgumentException>(() => vm.AddSkillPercent = 101);
            Assert.False(vm.AddPlayerCommand.CanExecute(null));
            Assert.Throws<ArgumentException>(() => vm.AddSkillPercent = -1);
            Assert.False(vm.AddPlayerCommand.CanExecute(null));
        }

        [Fact]
        public void RemovePlayerRenumbersThoseAbove()
        {
            var a = Add("A");
            var b = Add("B");
            var c = Add("C");

            // Removing B (index 2) moves C from 3 down to 2 and lowers CurrentPlayerIndex to 2, so
            // the next player added gets 3.
            vm.RemovePlayerCommand.Execute(b);

            Assert.Equal(new[] { a, c }, Session.PlayerList);
            Assert.Equal((1, 2, 2), (a.Index, c.Index, Session.CurrentPlayerIndex));
            Assert.Equal(3, Add("D").Index);
        }

        [Fact]
        public void RenameAndSkillEditRevertInvalidValues()
        {
            Add("Alice");
            Session.SelectedPlayer = Add("Bob", 50);

            vm.EditPlayerName = "alice";
            // The new name matches another player when case is ignored, so the edit is refused,
            // and executing it anyway puts the current name back into the edit field.
            Assert.False(vm.EditPlayerNameCommand.CanExecute(vm.EditPlayerName));
            vm.EditPlayerNameCommand.Execute(vm.EditPlayerName);
            Assert.Equal(("Bob", "Bob"), (Session.SelectedPlayer.Name, vm.EditPlayerName));

            vm.EditPlayerName = "Carl";
            vm.EditPlayerNameCommand.Execute(vm.EditPlayerName);
            Assert.Equal("Carl", Session.SelectedPlayer.Name);
            Assert.Contains("<Name>Carl</Name>", MissionText());

            vm.EditSkillPercent = 120;
            vm.EditSkillValueCommand.Execute(vm.EditSkillPercent);
            // An out-of-range skill leaves the player at 50 and resets the edit field to 50.
            Assert.Equal((50, 50), (Session.SelectedPlayer.SkillPercent, vm.EditSkillPercent));

            vm.EditSkillPercent = 70;
            vm.EditSkillValueCommand.Execute(vm.EditSkillPercent);
            Assert.Equal(70, Session.SelectedPlayer.SkillPercent);
        }

        [Fact]
        public void SelectKeywordsAndStartStop()
        {
            var a = Add("A");
            var b = Add("B");
            a.Selected = true;

            // Only the selected player A is started.
            vm.StartPlayerCommand.Execute(null);
            Assert.Equal((true, false), (a.Active, b.Active));

            vm.SelectCommand.Execute("inactive");
            Assert.Equal((false, true), (a.Selected, b.Selected));
            // A keyword is disabled once the selection already matches it, and an unknown keyword
            // such as "other" is disabled.
            Assert.False(vm.SelectCommand.CanExecute("inactive"));
            vm.SelectCommand.Execute("active");
            Assert.Equal((true, false), (a.Selected, b.Selected));
            vm.SelectCommand.Execute("all");
            Assert.True(a.Selected && b.Selected);
            Assert.False(vm.SelectCommand.CanExecute("all"));
            vm.SelectCommand.Execute("none");
            Assert.False(a.Selected || b.Selected);
            Assert.False(vm.SelectCommand.CanExecute("other"));

            a.Selected = true;
            vm.StopPlayerCommand.Execute(null);
            // Stop appends a stop action after A's start; A is the only player with time, so its
            // share of mission time is 1.
            Assert.Equal(new[] { true, false }, a.TimeActions.Select(t => t.StartAction));
            Assert.False(a.Active);
            Assert.NotNull(a.ActiveTime);
            Assert.Equal(1m, a.MissionActiveTimePercent);
            Assert.Contains("<StartAction>false</StartAction>", MissionText());
        }

        [Fact]
        public void TimeActionsAreRemovedAndEdited()
        {
            var player = Timed("A", 100, 0, 30);
            Session.PlayerList.Add(player);
            Session.SelectedPlayer = player;
            var first = player.TimeActions[0];
            var last = player.TimeActions[1];

            vm.TimeStampEdit = "10:10:00";
            // A time-only entry keeps the date and moves the start from 10:00 to 10:10, so the
            // 10:00 to 10:30 pair shrinks to 20 minutes.
            vm.EndEditTimeActionCommand.Execute(first);
            Assert.Equal(new DateTime(2026, 12, 1, 10, 10, 0), first.TimeStamp);
            Assert.Equal(TimeSpan.FromMinutes(20), player.ActiveTime);

            vm.TimeStampEdit = new DateTime(2026, 11, 30).ToString("d");
            // A date-only entry replaces the date and keeps the 10:10 time.
            vm.EndEditTimeActionCommand.Execute(first);
            Assert.Equal(new DateTime(2026, 11, 30, 10, 10, 0), first.TimeStamp);

            // The first action cannot be removed but the last can; removing the stop leaves an
            // open start, so the player is active again.
            Assert.False(vm.RemoveTimeActionCommand.CanExecute(first));
            Assert.True(vm.RemoveTimeActionCommand.CanExecute(last));
            vm.RemoveTimeActionCommand.Execute(last);
            Assert.Equal(new[] { first }, player.TimeActions);
            Assert.True(player.Active);
        }

        [Fact]
        public void UpdatePlayerTimesSumsPairsAndOpenStart()
        {
            var player = Timed("A", 100, 0, 30, 60, 75);
            // Pairs 0 to 30 and 60 to 75 give 30 + 15 = 45 active minutes, while full time runs
            // from first to last action, 75 minutes.
            Assert.Equal(TimeSpan.FromMinutes(45), player.ActiveTime);
            Assert.Equal(TimeSpan.FromMinutes(75), player.FullTime);
            Assert.False(player.Active);

            player = Timed("B", 100, 0, 30, 60);
            // An open start is counted up to the time passed in: 30 minutes plus 11:00 to 11:20
            // gives 50, and that time becomes EndTime.
            player.UpdatePlayerTimes(new DateTime(2026, 12, 1, 11, 20, 0));
            Assert.True(player.Active);
            Assert.Equal(TimeSpan.FromMinutes(50), player.ActiveTime);
            Assert.Equal(new DateTime(2026, 12, 1, 11, 20, 0), player.EndTime);
        }

        [Fact]
        public void ActivePercentWeighsTimeBySkill()
        {
            var a = Timed("A", 100, 0, 60);
            var b = Timed("B", 50, 0, 60);
            var c = new PlayerModel { Name = "C", SkillPercent = 100 };
            foreach (var p in new[] { a, b, c })
                Session.PlayerList.Add(p);

            Session.UpdatePlayerActivePercent();
            // Each timed player has 60 of 120 minutes, so 0.5 each and 0 for C; weighting by skill
            // gives 60 and 30 of 90, so 2/3 and 1/3.
            Assert.Equal((0.5m, 0.5m, 0m), (a.MissionActiveTimePercent, b.MissionActiveTimePercent, c.MissionActiveTimePercent));
            Assert.Equal(2m / 3, a.SkillTimePercent, 10);
            Assert.Equal(1m / 3, b.SkillTimePercent, 10);

            a.SkillPercent = 0;
            b.SkillPercent = 0;
            Session.UpdatePlayerActivePercent();
            // With every skill at zero the skill share is 0 rather than a division by zero, while
            // the time share stays 0.5.
            Assert.Equal((0.5m, 0m, 0m), (a.MissionActiveTimePercent, a.SkillTimePercent, b.SkillTimePercent));
        }
    }
}
