using System;
using System.Linq;
using Xunit;

namespace MiningTimer.Tests
{
    public class PlayerTests : SessionTest
    {
        [Fact]
        public void AddPlayerCommandAddsPlayerAndWritesMission()
        {
            var vm = new PlayerVM { AddPlayerName = "Alice", AddSkillPercent = 80 };
            Assert.True(vm.AddPlayerCommand.CanExecute(null));
            vm.AddPlayerCommand.Execute(null);

            var player = Assert.Single(Session.PlayerList);
            Assert.Equal(("Alice", 80, 1), (player.Name, player.SkillPercent, player.Index));
            Assert.Contains("<Name>Alice</Name>", MissionText());
        }
    }
}
