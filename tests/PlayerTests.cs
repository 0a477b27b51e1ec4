using System;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MiningTimer.Tests
{
    public class PlayerTests
    {
        private readonly SessionModel session = SessionModel.Instance;

        public PlayerTests()
        {
            session.CurrentPath = Directory.CreateTempSubdirectory("MiningTimer").FullName;
            session.NewMission();
        }

        [Fact]
        public void AddPlayerCommandAddsPlayerAndWritesMission()
        {
            var vm = new PlayerVM { AddPlayerName = "Alice", AddSkillPercent = 80 };
            Assert.True(vm.AddPlayerCommand.CanExecute(null));
            vm.AddPlayerCommand.Execute(null);

            var player = Assert.Single(session.PlayerList);
            Assert.Equal(("Alice", 80, 1), (player.Name, player.SkillPercent, player.Index));
            var text = File.ReadAllText(Path.Combine(session.CurrentPath, session.MissionFile.FileName));
            Assert.Contains("<Name>Alice</Name>", text);
        }
    }
}
