/*
 * Serializable snapshot of saved favorites: app name and version, write time, favorite players and
 * materials.
 */
using System;

namespace MiningTimer
{
    public class FavoriteState
    {
        public string AppName { get; set; }
        public string AppVersion { get; set; }
        public DateTime LastWriteTime { get; set; }
        public SimplePlayerModel[] PlayerList { get; set; }
        public SimpleMaterialModel[] MaterialList { get; set; }
    }
}
