using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MiningTimer.Tests
{
    /// <summary>
    /// Points the session singleton at a new temp folder and starts a new mission, as MainVM does.
    /// </summary>
    public abstract class SessionTest
    {
        protected readonly SessionModel Session = SessionModel.Instance;

        protected SessionTest()
        {
            Session.CurrentPath = Directory.CreateTempSubdirectory("MiningTimer").FullName;
            Session.NewMission();
        }

        protected string MissionText()
        {
            return File.ReadAllText(Path.Combine(Session.CurrentPath, Session.MissionFile.FileName));
        }

        /// <summary>
        /// A player whose time actions alternate start and stop at the given minutes after 10:00.
        /// </summary>
        protected static PlayerModel Timed(string name, int skill, params int[] minutes)
        {
            var player = new PlayerModel { Name = name, SkillPercent = skill };
            var start = new DateTime(2026, 12, 1, 10, 0, 0);
            for (int i = 0; i < minutes.Length; i++)
                player.TimeActions.Add(new TimeActionModel { TimeStamp = start.AddMinutes(minutes[i]), StartAction = i % 2 == 0 });
            return player;
        }
    }
}
