using System;

namespace MiningTimer
{
  /// <summary>
  /// Serialization class used for persistent app state.
  /// </summary>
  public class AppState
  {
    /// <summary>
    /// The app name.
    /// </summary>
    public string AppName { get; set; }

    /// <summary>
    /// The app version.
    /// </summary>
    public string AppVersion { get; set; }

    /// <summary>
    /// Last time this object was written.
    /// </summary>
    public DateTime LastWriteTime { get; set; }

    /// <summary>
    /// The session's mission name.
    /// </summary>
    public string MissionName { get; set; }

    /// <summary>
    /// The time the session timer was started.
    /// </summary>
    public DateTime MissionStart { get; set; }

    /// <summary>
    /// The time the session timer was stopped.
    /// </summary>
    public DateTime MissionEnd { get; set; }

    /// <summary>
    /// The duration of the mission in "HH:mm:ss" format.
    /// </summary>
    public string MissionTime { get; set; }

    /// <summary>
    /// The current sale and purchase tax rate.
    /// </summary>
    public decimal TaxRate { get; set; }

    /// <summary>
    /// The list of players in the current session.
    /// </summary>
    public PlayerModel[] PlayerList { get; set; }

    /// <summary>
    /// The index of the player under the current session's tab.
    /// </summary>
    public int CurrentIndex { get; set; }

    /// <summary>
    /// The list of ore materials used for sale and purchase calculations.
    /// </summary>
    public MaterialModel[] MaterialList { get; set; }

    /// <summary>
    /// The list of consumable materials used for sale and purchase calculations.
    /// </summary>
    public MaterialModel[] ConsumableList { get; set; }
  } // class AppState
} // namespace MiningTimer
