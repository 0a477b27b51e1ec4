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
    }
}
