/*
 * Holds one shared mining session: the mission name and times, the tax rate, players, sold
 * materials, consumables, and favorite players and materials. It saves the mission and the
 * favorites as XML files in a folder under the user's documents. Collection handlers hook every
 * material and consumable, so edits to them or to TaxRate rewrite the current mission file.
 * CalculateResult splits each material in a fixed order: billing, then tax, then each player's
 * share, then the remainder. Player shares come from the SkillTimePercent values that
 * UpdatePlayerActivePercent sets. NewMission and ReadAppState raise blockMissionWrite while they
 * rebuild lists, so these change saves are skipped.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;

namespace MiningTimer {
  public sealed class SessionModel: BaseModel {
    /// <summary>
    /// The first access runs the private constructor; later accesses return that same object.
    /// </summary>
    public static SessionModel Instance => lazy.Value;

    private string missionName;
    public string MissionName { get => missionName; set { if (missionName != value) { missionName = value; NotifyPropertyChanged(); } } }

    private DateTime? missionStart;
    public DateTime? MissionStart { get => missionStart; private set { if (missionStart != value) { missionStart = value; NotifyPropertyChanged(); } } }

    private DateTime? missionEnd;
    public DateTime? MissionEnd { get => missionEnd; private set { if (missionEnd != value) { missionEnd = value; NotifyPropertyChanged(); } } }

    private TimeSpan? missionTime;
    public TimeSpan? MissionTime { get => missionTime; private set { if (missionTime != value) { missionTime = value; NotifyPropertyChanged(); } } }

    private decimal taxRate;
    /// <summary>
    /// Values outside 0 to 100 are ignored and the old rate stays; for example, setting 120 leaves
    /// the rate unchanged.
    /// </summary>
    public decimal TaxRate { get => taxRate; set { if (taxRate != value && value <= 100 && value >= 0) { taxRate = value; NotifyPropertyChanged(); } } }

    public string AppTitle { get; set; } = "Mining Timer Tool";
    public Version AppVersion { get; set; } = Assembly.GetExecutingAssembly().GetName().Version;

    public string CurrentPath { get; set; } = null;

    public ObservableCollection<MissionFileModel> MissionFiles { get; set; }

    private MissionFileModel missionFile;
    public MissionFileModel MissionFile { get => missionFile; set { if (missionFile != value) { missionFile = value; NotifyPropertyChanged(); } } }

    public ObservableCollection<SimplePlayerModel> FavoritePlayerList { get; set; }
    public ObservableCollection<SimpleMaterialModel> FavoriteMaterialList { get; set; }

    public ObservableCollection<MaterialModel> MaterialList { get; set; }
    public ObservableCollection<MaterialModel> ConsumableList { get; set; }

    public ObservableCollection<PlayerModel> PlayerList { get; set; }
    /// <summary>
    /// Saved to and restored from the mission file as CurrentIndex, and set back to 0 by
    /// NewMission.
    /// </summary>
    public int CurrentPlayerIndex { get; set; }

    private PlayerModel selectedPlayer;
    public PlayerModel SelectedPlayer { get => selectedPlayer; set { if (selectedPlayer != value) { selectedPlayer = value; NotifyPropertyChanged(); } } }

    /// <summary>
    /// CalculateResult rewrites its Name to include the consumable cost total.
    /// </summary>
    public PlayerModel Company { get; set; }
    private const string ConsumableCostName = "Consumable Cost";

    public PlayerModel CorpTax { get; set; }
    public PlayerModel Remainder { get; set; }

    private static readonly Lazy<SessionModel> lazy = new Lazy<SessionModel>(() => new SessionModel());

    private SessionModel() : base() {
      // The folder is created here, so later writes of mission files and Favorites.dat do not fail
      // for lack of it.
      this.CurrentPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), @"MiningTimerTool");
      if (!Directory.Exists(this.CurrentPath)) {
        Directory.CreateDirectory(this.CurrentPath);
      }
      this.FavoritePlayerList = new ObservableCollection<SimplePlayerModel>();
      this.FavoriteMaterialList = new ObservableCollection<SimpleMaterialModel>();
      this.MissionFiles = new ObservableCollection<MissionFileModel>();
      this.MaterialList = new ObservableCollection<MaterialModel>();
      // Handlers are attached before any item is added, so items added later get their
      // PropertyChanged hooked.
      this.MaterialList.CollectionChanged += this.MaterialList_CollectionChanged;
      this.ConsumableList = new ObservableCollection<MaterialModel>();
      this.ConsumableList.CollectionChanged += this.ConsumableList_CollectionChanged;
      this.PlayerList = new ObservableCollection<PlayerModel>();
      this.CurrentPlayerIndex = 0;
      this.PropertyChanged += this.SessionModel_PropertyChanged;
      this.Company = new PlayerModel { Name = SessionModel.ConsumableCostName };
      this.CorpTax = new PlayerModel { Name = "Tax" };
      this.Remainder = new PlayerModel { Name = "Remainder / left-over" };
      // If Favorites.dat is missing or unreadable, the favorite lists stay empty, because
      // ReadFavoriteState swallows the error.
      this.ReadFavoriteState();
    }

    /// <summary>
    /// Unhooks removed materials and hooks added ones, so only current items can trigger saves.
    /// </summary>
    private void MaterialList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
      if (e.OldItems != null) {
        foreach (var m in e.OldItems.OfType<MaterialModel>()) {
          m.PropertyChanged -= this.Item_PropertyChanged;
        }
      }
      if (e.NewItems != null) {
        foreach (var i in e.NewItems.OfType<MaterialModel>()) {
          i.PropertyChanged += this.Item_PropertyChanged;
        }
      }
    }

    /// <summary>
    /// Consumables share Item_PropertyChanged with materials, so edits to either list save the
    /// mission.
    /// </summary>
    private void ConsumableList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
      if (e.OldItems != null) {
        foreach (var m in e.OldItems.OfType<MaterialModel>()) {
          m.PropertyChanged -= this.Item_PropertyChanged;
        }
      }
      if (e.NewItems != null) {
        foreach (var i in e.NewItems.OfType<MaterialModel>()) {
          i.PropertyChanged += this.Item_PropertyChanged;
        }
      }
    }

    /// <summary>
    /// Only these four properties cause a save. BillingPercent, BillingQty and TaxQty, which
    /// CalculateResult assigns, do not each cause a write; CalculateResult writes once at its end.
    /// </summary>
    private void Item_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
      if ((new string[] { nameof(MaterialModel.Name), nameof(MaterialModel.Quantity), nameof(MaterialModel.PricePerUnit), nameof(MaterialModel.UseForBilling) }).Contains(e.PropertyName)) {
        this.WriteAppState();
      }
    }

    private void SessionModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
      // A TaxRate change also triggers a save.
      if ((new string[] { nameof(TaxRate) }).Contains(e.PropertyName)) {
        this.WriteAppState();
      }
    }

    public void UpdateMissionTimes() {
      this.MissionStart = this.PlayerList.Min(p => p.StartTime);
      this.MissionEnd = this.PlayerList.Max(p => p.EndTime);
      // A comparison with null is false, so MissionTime is null when either end is missing or the
      // end is not after the start; a start at 10:00 and an end at 11:30 give 1:30.
      this.MissionTime = this.MissionEnd > this.MissionStart ? (this.MissionEnd - this.MissionStart) : null;
    }

    public void UpdatePlayerActivePercent() {
      // Shares are weighted by active seconds and by active seconds times skill. For example,
      // player A has 3600 s at skill 100 and B has 1800 s at skill 50. sumAll is 5400, so the time
      // shares are 0.667 and 0.333. sumAllSkill is 450000, so the skill shares are 0.8 and 0.2. A
      // player with no ActiveTime gets 0 for both.
      var sumAll = this.PlayerList.Where(p => p.ActiveTime.HasValue).Sum(p => p.ActiveTime.Value.TotalSeconds);
      var sumAllSkill = this.PlayerList.Where(p => p.ActiveTime.HasValue).Sum(p => p.ActiveTime.Value.TotalSeconds * p.SkillPercent);
      // If no player has any active time, the old percentages are kept. This also avoids dividing
      // by zero; when every timed player has skill 0, the skill shares are 0.
      if (sumAll > 0) {
        foreach (var p in this.PlayerList) {
          p.MissionActiveTimePercent = (decimal)(p.ActiveTime?.TotalSeconds / sumAll ?? 0);
          p.SkillTimePercent = sumAllSkill > 0 ? (decimal)((p.ActiveTime?.TotalSeconds * p.SkillPercent) / sumAllSkill ?? 0) : 0;
        }
      }
    }

    /// <summary>
    /// The order matters: billing quantities are fixed first, tax comes from what is left after
    /// billing, players share what is left after tax, and the remainder takes the rest.
    /// </summary>
    public void CalculateResult() {
      // get costs
      var cost = this.ConsumableList.Sum(c => c.PriceTotal);
      // get amounts saleable
      var totalSales = this.MaterialList.Where(m => m.UseForBilling).Sum(m => m.PriceTotal);
      // reduce by consumable costs
      var pricePercent = totalSales == 0 ? 0 : cost / totalSales;
      var costsExceedSales = false;
      // pricePercent is the fraction of billable sale value needed to cover costs; costs of 250
      // against sales of 1000 give 0.25. When costs exceed sales, the fraction is capped at 1 and
      // the company entry is flagged as a warning.
      if (pricePercent > 1) {
        pricePercent = 1;
        costsExceedSales = true;
      }
      this.MaterialList.ToList().ForEach(m => m.BillingPercent = m.UseForBilling && m.PriceTotal > 0 ? pricePercent : 0);

      // build company stuffs
      this.Company.Results.Clear();
      this.Company.IsWarning = costsExceedSales;
      this.Company.Name = $"{SessionModel.ConsumableCostName} (💰 {cost:N2})";
      // For each material, the billed value is rounded up to whole units. For example, 40 units at
      // 25 give a PriceTotal of 1000; a share of 0.25 gives 250, which is 10 units. A value of 7.3
      // units becomes 8, so the billed value never falls short.
      foreach (var m in this.MaterialList) {
        // get saleable value of materials, min qty to meet needed sales
        var salesTotal = m.PriceTotal * m.BillingPercent;
        // calculate needed qty
        var salesQty = m.PricePerUnit == 0 ? 0 : Math.Ceiling(salesTotal / m.PricePerUnit);
        // update results
        this.Company.Results.Add(new ResultModel { Name = m.Name, Description = m.Description, Quantity = (uint)salesQty, PriceTotal = salesQty * m.PricePerUnit });
        // Materials not used for billing still appear in the company results, with quantity 0
        // because their BillingPercent is 0.
        m.BillingQty = m.UseForBilling ? (uint)salesQty : 0;
      }

      // build corp tax stuffs
      this.CorpTax.Results.Clear();
      foreach (var m in this.MaterialList) {
        // Tax applies to what is left after billing and is rounded up; 40 units with 10 billed at
        // a 10% rate give 3.
        var taxQty = Math.Ceiling((m.Quantity - m.BillingQty) * this.TaxRate / 100);
        m.TaxQty = (uint)taxQty;
        this.CorpTax.Results.Add(new ResultModel { Name = m.Name, Description = m.Description, Quantity = (uint)taxQty, PriceTotal = taxQty * m.PricePerUnit });
      }

      // loop all player results
      foreach (var p in this.PlayerList) {
        p.Results.Clear();
        for (var i = 0; i < this.MaterialList.Count; ++i) {
          var m = this.MaterialList[i];
          // Player shares are rounded down, so their sum cannot exceed what is left. For example,
          // 27 units with shares of 0.8 and 0.2 give 21 and 5.
          var playerQty = Math.Floor((m.Quantity - m.BillingQty - m.TaxQty) * p.SkillTimePercent);
          p.Results.Add(new ResultModel { Name = m.Name, Description = m.Description, Quantity = (uint)playerQty, PriceTotal = playerQty * m.PricePerUnit });
        }
      }

      // loop materials to get remainder values
      this.Remainder.Results.Clear();
      for (var i = 0; i < this.MaterialList.Count; ++i) {
        var material = this.MaterialList[i];
        // ElementAt(i) works because every player's Results was just built in MaterialList order.
        // Continuing the example, 27 - 21 - 5 leaves 1 unit for the remainder.
        var total = material.Quantity - material.BillingQty - material.TaxQty - this.PlayerList.Sum(p => p.Results.ElementAt(i).Quantity);
        this.Remainder.Results.Add(new ResultModel { Name = material.Name, Description = material.Description, Quantity = (uint)total, PriceTotal = total * material.PricePerUnit });
      }

      // write state
      this.WriteAppState();
    }

    /// <summary>
    /// NewMission writes no file itself. With writes blocked, the TaxRate reset and the list clears
    /// do not save, and the new file first appears on a later save.
    /// </summary>
    public void NewMission() {
      this.blockMissionWrite = true;
      try {
        // A file name based on the timestamp gives each new mission its own file. The name is
        // reset first, so the file entry carries the new mission's name.
        this.MissionName = $"Mining {DateTime.Now.Date:d}";
        this.MissionFile = new MissionFileModel { FileName = $"Mission-{DateTime.Now:yyyyMMdd-HHmmss}.dat", MissionName = this.MissionName };
        this.MissionStart = null;
        this.MissionEnd = null;
        this.MissionTime = null;
        this.TaxRate = 0;
        this.PlayerList.Clear();
        this.CurrentPlayerIndex = 0;
        this.SelectedPlayer = null;
        this.MaterialList.Clear();
        this.ConsumableList.Clear();
      } finally {
        this.blockMissionWrite = false;
      }
    }

    /// <summary>
    /// Shared by NewMission, ReadAppState and WriteAppState; while it is true, WriteAppState
    /// returns without writing.
    /// </summary>
    private bool blockMissionWrite = false;
    public void WriteAppState() {
      if (this.blockMissionWrite) {
        return;
      }
      // Unset times are stored as DateTime.MinValue and as the string of TimeSpan.Zero, which
      // ReadAppState maps back to null. The lists are sorted by name.
      var state = new AppState {
        AppName = this.AppTitle,
        AppVersion = this.AppVersion.ToString(),
        LastWriteTime = DateTime.Now,
        MissionName = this.MissionName,
        MissionStart = this.MissionStart ?? DateTime.MinValue,
        MissionEnd = this.MissionEnd ?? DateTime.MinValue,
        MissionTime = this.MissionTime?.ToString() ?? TimeSpan.Zero.ToString(),
        TaxRate = this.TaxRate,
        PlayerList = this.PlayerList.OrderBy(p => p.Name).ToArray(),
        MaterialList = this.MaterialList.OrderBy(m => m.Name).ToArray(),
        ConsumableList = this.ConsumableList.OrderBy(m => m.Name).ToArray(),
        CurrentIndex = this.CurrentPlayerIndex
      };
      // The file is named by MissionFile and overwritten whole. Any failure, such as MissionFile
      // being null or an I/O error, is swallowed, and nothing is written or reported.
      try {
        var fileName = this.MissionFile.FileName;
        using (var file = File.CreateText(Path.Combine(this.CurrentPath, fileName))) {
          var serializer = new XmlSerializer(typeof(AppState));
          serializer.Serialize(file, state);
        }
      } catch (Exception) {
      }
    }

    /// <summary>
    /// Loads the mission file that MissionFile names, replacing the current lists. Writes are
    /// blocked during the load. On a failure, the fields set before the error keep their new values
    /// and no error is reported.
    /// </summary>
    public void ReadAppState() {
      try {
        this.blockMissionWrite = true;
        // read file
        var fileName = this.MissionFile.FileName;
        using (var file = File.OpenText(Path.Combine(this.CurrentPath, fileName))) {
          var serializer = new XmlSerializer(typeof(AppState));
          var state = (AppState)serializer.Deserialize(file);
          this.MissionName = state.MissionName;
          // Unset times are written as DateTime.MinValue and TimeSpan.Zero, and read back as null.
          this.MissionStart = state.MissionStart == DateTime.MinValue ? null : state.MissionStart;
          this.MissionEnd = state.MissionEnd == DateTime.MinValue ? null : state.MissionEnd;
          // An unparsable, zero or negative stored time loads as null.
          this.MissionTime = TimeSpan.TryParse(state.MissionTime, out var missionTime) && missionTime > TimeSpan.Zero ? missionTime : null;
          this.TaxRate = state.TaxRate;
          this.PlayerList.Clear();
          this.PlayerList.AddRange(state.PlayerList.OrderBy(p => p.Name));
          this.CurrentPlayerIndex = state.CurrentIndex;
          // Items loaded as materials are marked billable and not consumable, and items from the
          // consumable list are marked consumable.
          state.MaterialList.ToList().ForEach(m => m.Billable = true);
          state.MaterialList.ToList().ForEach(m => m.IsConsumable = false);
          this.MaterialList.Clear();
          this.MaterialList.AddRange(state.MaterialList.OrderBy(m => m.Name));
          state.ConsumableList.ToList().ForEach(m => m.IsConsumable = true);
          this.ConsumableList.Clear();
          this.ConsumableList.AddRange(state.ConsumableList.OrderBy(m => m.Name));
        }
      } catch (Exception) {
      } finally {
        this.blockMissionWrite = false;
      }
    }

    /// <summary>
    /// Writes the favorites, sorted by name, to Favorites.dat in CurrentPath, overwriting it;
    /// errors are swallowed.
    /// </summary>
    public void WriteFavoriteState() {
      var favorites = new FavoriteState {
        AppName = this.AppTitle,
        AppVersion = this.AppVersion.ToString(),
        LastWriteTime = DateTime.Now,
        PlayerList = this.FavoritePlayerList.OrderBy(p => p.Name).ToArray(),
        MaterialList = this.FavoriteMaterialList.OrderBy(m => m.Name).ToArray()
      };
      try {
        using (var file = File.CreateText(Path.Combine(this.CurrentPath, "Favorites.dat"))) {
          var serializer = new XmlSerializer(typeof(FavoriteState));
          serializer.Serialize(file, favorites);
        }
      } catch (Exception) {
      }
    }

    /// <summary>
    /// On a missing or unreadable file, the favorite lists keep their current contents.
    /// </summary>
    public void ReadFavoriteState() {
      try {
        // read file
        using (var file = File.OpenText(Path.Combine(this.CurrentPath, "Favorites.dat"))) {
          var serializer = new XmlSerializer(typeof(FavoriteState));
          var favorites = (FavoriteState)serializer.Deserialize(file);
          this.FavoritePlayerList.Clear();
          this.FavoritePlayerList.AddRange(favorites.PlayerList.OrderBy(p => p.Name));
          this.FavoriteMaterialList.Clear();
          this.FavoriteMaterialList.AddRange(favorites.MaterialList.OrderBy(m => m.Name));
        }
      } catch (Exception) {
      }
    }
  }

  /// <summary>
  /// XmlSerializer needs the parameterless constructor to create these items when it reads
  /// favorites.
  /// </summary>
  public class SimpleMaterialModel: MaterialBaseModel {
    public SimpleMaterialModel() {
    }
    /// <summary>
    /// Copies only the consumable flag, name, description, unit price and billable flag, and marks
    /// the copy as simple.
    /// </summary>
    public SimpleMaterialModel(MaterialBaseModel materialBase) : this() {
      this.IsSimple = true;
      this.IsConsumable = materialBase.IsConsumable;
      this.Name = materialBase.Name;
      this.Description = materialBase.Description;
      this.PricePerUnit = materialBase.PricePerUnit;
      this.Billable = materialBase.Billable;
    }
  }

  /// <summary>
  /// Interaction logic for SimplePlayerItemControl.xaml
  /// </summary>
  public partial class SimplePlayerItemControl: System.Windows.Controls.UserControl {
    /// <summary>
    /// InitializeComponent loads the control's XAML-defined content.
    /// </summary>
    public SimplePlayerItemControl() {
      this.InitializeComponent();
    }
  }

  public class SimplePlayerModel: PlayerBaseModel {
    public SimplePlayerModel() {
    }
    /// <summary>
    /// Copies only the name and the skill percent, and marks the copy as simple.
    /// </summary>
    public SimplePlayerModel(PlayerBaseModel playerBase) : this() {
      this.IsSimple = true;
      this.Name = playerBase.Name;
      this.SkillPercent = playerBase.SkillPercent;
    }
  }
}
