/*
 * A plain data record for one mission file: file name, a flag and error message for a bad file,
 * mission name, write time, optional start time and mission duration.
 */
using System;

namespace MiningTimer
{
    public class MissionFileModel : BaseModel
    {
        public string FileName { get; set; }
        public bool BadFile { get; set; }
        public string ErrorMessage { get; set; }
        public string MissionName { get; set; }
        public DateTime LastWriteTime { get; set; }
        public DateTime? MissionStart { get; set; }
        public TimeSpan MissionTime { get; set; }
    }
}
