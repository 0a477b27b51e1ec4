/*
 * Drives the main screen: on construction it resets the shared session to a new mission, shows a
 * player view, wires the commands and starts a one-second dispatcher timer. Each tick advances
 * every active player's times and then the session's mission totals and percentages. Mission files
 * are found by scanning the session folder for Mission*.dat and reading a few XML elements from
 * each into a list shown in a popup; the chosen entry is then loaded back into the session.
 * Commands that replace the current mission ask for confirmation through the dialog service
 * whenever any player is active. Properties notify through BaseModel so bound views refresh.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Threading;
using System.Xml;

namespace MiningTimer
{
    public class BaseModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Setters here pass the property name explicitly; with no argument the calling member's
        /// name is supplied. Nothing is raised when no handler is attached.
        /// </summary>
        internal void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
    public class MainVM : BaseModel
    {
        /// <summary>
        /// Supplied by the hosting window; the confirmation prompts in the load and new-mission
        /// commands await dialogs through it.
        /// </summary>
        private Dialogs.IDialogService _dialogService;

        public SessionModel Session { set; get; }

        private string missionNameEditing;
        public string MissionNameEditing 
        {   get
            { return missionNameEditing; }      
            set
            {
                // Setters in this class raise PropertyChanged only when the value actually
                // changes, which avoids redundant binding updates.
                if (missionNameEditing != value)
                {
                    missionNameEditing = value;
                    NotifyPropertyChanged("MissionNameEditing");
                }
            }
        }

        private object currentView;
        /// <summary>
        /// Holds whichever view model the window displays; SwitchView and the new-mission command
        /// replace it.
        /// </summary>
        public object CurrentView 
        {   get
            { return currentView; }
            set
            {
                if (currentView != value)
                {
                    currentView = value;
                    NotifyPropertyChanged("CurrentView");
                }
            }
        }

        /// <summary>
        /// Bound to the popup listing mission files; LoadMissionList opens it only when at least
        /// one file was listed, and choosing a mission closes it.
        /// </summary>
        private bool filePopIsOpen;
        public bool FilePopIsOpen 
        {   get
            { return filePopIsOpen; }
            set
            {
                if (filePopIsOpen != value)
                {
                    filePopIsOpen = value;
                    NotifyPropertyChanged("FilePopIsOpen");
                }
            }
        }

        public RelayCommand SwitchViewCommand { set; get; }
        public RelayCommand EditMissionNameCommand { set; get; }
        public RelayCommand LoadMissionListCommand { set; get; }
        public RelayCommand LoadMissionCommand { set; get; }
        public RelayCommand OpenFolderCommand { set; get; }
        public RelayCommand NewMissionCommand { set; get; }

        #region Constructors
        public MainVM() : this(null)
        { }
        #endregion

        /// <summary>
        /// Nominal tick period; Timer_Tick realigns each following interval against it so ticks
        /// land near whole seconds.
        /// </summary>
        private TimeSpan updateInterval = TimeSpan.FromSeconds(1);
        public MainVM(Dialogs.IDialogService dialogService)
        {
            this._dialogService = dialogService;

            Session = SessionModel.Instance;

            // Starts from a fresh mission rather than whatever the session held, then shows the
            // player view for it.
            Session.NewMission();

            CurrentView = new PlayerVM();

            SwitchViewCommand = new RelayCommand(o => { SwitchView(o); });
            EditMissionNameCommand = new RelayCommand(o => { EditMissionName(o); });
            LoadMissionListCommand = new RelayCommand(o => { LoadMissionList(); });
            // Closes the popup before asking, so the dialog is not shown over it; answering No
            // keeps the current mission and players untouched.
            LoadMissionCommand = new RelayCommand(async o => 
            {
                FilePopIsOpen = false;
                if (Session.PlayerList.Any(p => p.Active) == true &&
                    await _dialogService.OpenDialog<Dialogs.DialogResults>(new Dialogs.YesNoDialogVM("There are active players in the list. Are you sure?", "Load Mission")) == Dialogs.DialogResults.No)
                    return;
                LoadMission(o); 
            });
            // Opens the session folder with the shell's default handler, which UseShellExecute
            // makes possible for a directory path.
            OpenFolderCommand = new RelayCommand(o => { Process.Start(new ProcessStartInfo { FileName = Session.CurrentPath, UseShellExecute = true }); });
            NewMissionCommand = new RelayCommand(async o =>
            {
                if (Session.PlayerList.Any(p => p.Active) == true &&
                    await _dialogService.OpenDialog<Dialogs.DialogResults>(new Dialogs.YesNoDialogVM("There are active players in the list. Are you sure?", "New Mission")) == Dialogs.DialogResults.No)
                    return;
                Session.NewMission(); CurrentView = new PlayerVM();
            });

            // A DispatcherTimer raises Tick on the UI thread, so the handler can update bound
            // models directly.
            DispatcherTimer timer = new DispatcherTimer();
            timer.Tick += new EventHandler(Timer_Tick);
            timer.Interval = updateInterval;
            timer.Start();
        }

        private void EditMissionName(object newMissionNameObject)
        {
            // Non-string parameters and empty names are ignored; an accepted name is written to
            // the saved app state at once.
            if(newMissionNameObject is string newMissionName)
            {
                if (!String.IsNullOrEmpty(newMissionName))
                {
                    Session.MissionName = newMissionName;
                    Session.WriteAppState();
                }
            }
        }

        private void SwitchView(object viewObject)
        {
            CurrentView = viewObject;
            // CurrentView is set first, then the result is calculated from the current session
            // when the result view is chosen.
            if (viewObject is ResultVM)
                    Session.CalculateResult();
        }

        private void LoadMissionList()
        {
            try
            {
                if (Directory.Exists(Session.CurrentPath))
                {
                    Session.MissionFiles.Clear();

                    // Only bare file names are kept; each is combined with CurrentPath again when
                    // opened.
                    var missionFileNames = Directory.GetFiles(Session.CurrentPath, "Mission*.dat").Select(Path.GetFileName);

                    List<MissionFileModel> missionFileList = new List<MissionFileModel>();

                    foreach (var item in missionFileNames)
                    {
                        MissionFileModel missionFile = new MissionFileModel { FileName = item };
                        try
                        {
                            using (XmlReader reader = XmlReader.Create(Path.Combine(Session.CurrentPath, item)))
                            {
                                // A parse error stops reading this file but keeps it in the list,
                                // flagged as bad with its collected exception messages, so it is
                                // shown but cannot be loaded. A file that cannot be opened at all
                                // is caught by the outer handler and left out.
                                try
                                {
                                    while (reader.Read())
                                    {
                                        if (reader.NodeType == XmlNodeType.Element)
                                        {
                                            switch (reader.Name)
                                            {
                                                case "MissionName": missionFile.MissionName = reader.ReadElementContentAsString(); break;
                                                case "LastWriteTime": missionFile.LastWriteTime = reader.ReadElementContentAsDateTime(); break;
                                                case "MissionStart":
                                                    DateTime mStart = reader.ReadElementContentAsDateTime();
                                                    // A default DateTime leaves MissionStart as it was
                                                    // on the new model.
                                                    if (mStart != default)
                                                        missionFile.MissionStart = mStart;
                                                    break;
                                                case "MissionTime":
                                                    TimeSpan mTime;
                                                    // An unparsable value leaves mTime at TimeSpan.Zero,
                                                    // since TryParse sets its out value to zero on
                                                    // failure.
                                                    TimeSpan.TryParse(reader.ReadElementContentAsString(), out mTime);
                                                    missionFile.MissionTime = mTime;
                                                    break;
                                            }
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    missionFile.BadFile = true;
                                    missionFile.ErrorMessage = ClassExtensions.GetInnerExceptions(ex).StringifyMessages();
                                }
                            }
                            missionFileList.Add(missionFile);
                        }
                        catch (Exception)
                        {
                            continue;
                        }
                    }

                    // Newest first by LastWriteTime, then only the first 20 are kept; a file
                    // without a LastWriteTime element keeps the default value and sorts last.
                    missionFileList.Sort((x, y) => y.LastWriteTime.CompareTo(x.LastWriteTime));
                    Session.MissionFiles.AddRange(missionFileList.Take(20));
                    if (Session.MissionFiles.Count > 0)
                        FilePopIsOpen = true;
                }
            }
            catch (Exception) 
            {
                // Any error while listing the folder ends the scan without opening the popup.
                return;
            }
        }

        private void LoadMission(object o)
        {
            MissionFileModel mission = (MissionFileModel)o;
            // Bad or unnamed entries are ignored; otherwise the selected file becomes the
            // session's mission file before ReadAppState loads it.
            if (mission != null && !String.IsNullOrWhiteSpace(mission.FileName) && !mission.BadFile)
            {
                Session.MissionFile = mission;
                Session.ReadAppState();
            }
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // The list is materialised and one timestamp taken, so every active player is updated
            // against the same instant.
            var activePlayersList = Session.PlayerList.Where(p => p.Active).ToList();
            DateTime timeStamp = DateTime.Now;
            activePlayersList.ForEach(p => 
            {
                p.UpdatePlayerTimes(timeStamp);
            });
            
            // Mission totals and active percentages are refreshed after the players, so they
            // include this tick's player updates.
            Session.UpdateMissionTimes();
            Session.UpdatePlayerActivePercent();

            DispatcherTimer dt = sender as DispatcherTimer;
            // Shortens the next interval by the current millisecond to land on the next whole
            // second; for example at 10:15:30.250 the next interval is 1000 − 250 = 750 ms.
            TimeSpan newTimeSpan = TimeSpan.FromMilliseconds(updateInterval.TotalMilliseconds - DateTime.Now.Millisecond);
            try
            {
                dt.Interval = newTimeSpan;
            }
            catch (Exception)
            {
            }
        }
    }
}
