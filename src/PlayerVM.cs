/*
 * A view model that lets the user manage the players of the shared SessionModel.Instance: add,
 * remove, rename and re-skill players, select them in groups, and start or stop their timers.
 * Starting or stopping a timer appends a TimeActionModel to each affected player, and the recorded
 * timestamps can be edited or the last one removed afterwards. Each command's can-execute delegate
 * mirrors the checks inside its execute method, so a disabled button and a no-op call reject the
 * same input. After every accepted change the session is recalculated through UpdateTimes where
 * times are affected, and then saved with Session.WriteAppState.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace MiningTimer
{
    public class PlayerVM : BaseModel, IRequestFocus
    {
        private string addPlayerName;
        private int addSkillPercent;
        private string editPlayerName;
        private int editSkillPercent;
        private string timeStampEdit;

        private void ValidatePlayerName(string playerName)
        {
            // The name match ignores case, so "Bob" clashes with "bob"; a clash is reported by
            // throwing, not by returning a value.
            if (Session.PlayerList.Any(p => p.Name.ToLower() == playerName.ToLower()))
            {
                throw new ArgumentException($"Player name '{playerName}' already in use!");
            }
        }

        private void ValidateSkillPercent(int skillPercent)
        {
            // Both bounds are inclusive, so 0 and 100 are accepted.
            if (skillPercent < 0 || skillPercent > 100)
            {
                throw new ArgumentException("Enter skill value between 0 and 100!");
            }
        }

        public SessionModel Session { get; set; }

        public string AddPlayerName
        {
            get { return addPlayerName; }
            set
            {
                if (addPlayerName != value)
                {
                    // The field is assigned before validation, so a rejected value stays stored
                    // while the thrown exception skips the change notification.
                    addPlayerName = value;
                    ValidatePlayerName(value);
                    NotifyPropertyChanged("AddPlayerName");
                }
            }
        }
        public int AddSkillPercent
        {
            get { return addSkillPercent; }
            set
            {
                if (addSkillPercent != value)
                {
                    addSkillPercent = value;
                    ValidateSkillPercent(value);
                    NotifyPropertyChanged("AddSkillPercent");
                }
            }
        }

        public string EditPlayerName
        {
            get { return editPlayerName; }
            set
            {
                if (editPlayerName != value)
                {
                    editPlayerName = value;
                    NotifyPropertyChanged("EditPlayerName");
                }
            }
        }
        public int EditSkillPercent
        {
            get { return editSkillPercent; }
            set
            {
                if (editSkillPercent != value)
                {
                    editSkillPercent = value;
                    NotifyPropertyChanged("EditSkillPercent");
                }
            }
        }

        public string TimeStampEdit
        {
            get { return timeStampEdit; }
            set
            {
                if (timeStampEdit != value)
                {
                    timeStampEdit = value;
                    NotifyPropertyChanged("TimeStampEdit");
                }
            }
        }

        public RelayCommand AddPlayerCommand { get; set; }
        public RelayCommand RemovePlayerCommand { get; set; }
        public RelayCommand EditPlayerNameCommand { get; set; }
        public RelayCommand EditSkillValueCommand { get; set; }
        public RelayCommand StartPlayerCommand { get; set; }
        public RelayCommand StopPlayerCommand { get; set; }
        public RelayCommand SelectCommand { get; set; }
        public RelayCommand RemoveTimeActionCommand { get; set; }
        public RelayCommand StartEditTimeActionCommand { get; set; }
        public RelayCommand EndEditTimeActionCommand { get; set; }

        public PlayerVM()
        {
            // Every PlayerVM works on the same singleton session, so changes made here are visible
            // to all other view models that read SessionModel.Instance.
            Session = SessionModel.Instance;
            addPlayerName = string.Empty;
            // A new player's skill defaults to 100 percent; AddPlayer resets it to this after each
            // add.
            addSkillPercent = 100;
            AddPlayerCommand = new RelayCommand((o) => { AddPlayer(); },
                (c) => { return !(AddPlayerName == "") && !Session.PlayerList.Any(p => p.Name.ToLower() == AddPlayerName.ToLower()) 
                        && AddSkillPercent >= 0 && AddSkillPercent <= 100; });
            RemovePlayerCommand = new RelayCommand((o) => { RemovePlayer(o); }, null);
            EditPlayerNameCommand = new RelayCommand((o) => { EditSelectedPlayerName(o); },
                (c) => { return Session.SelectedPlayer != null && !(EditPlayerName == "") && 
                        !Session.PlayerList.Any(p => p != Session.SelectedPlayer && p.Name.ToLower() == EditPlayerName.ToLower()); });
            EditSkillValueCommand = new RelayCommand((o) => { EditSkillValue(o); }, null);
            // Enabled only while at least one selected player is not active; StopPlayerCommand
            // below is the mirror case.
            StartPlayerCommand = new RelayCommand((o) => { StartPlayerTimer(); },
                (c) => { return Session.PlayerList != null && Session.PlayerList.Where(p => p.Selected).Any(p => !p.Active); });
            StopPlayerCommand = new RelayCommand((o) => { StopPlayerTimer(); },
                (c) => { return Session.PlayerList != null && Session.PlayerList.Where(p => p.Selected).Any(p => p.Active); });
            SelectCommand = new RelayCommand((o) => { SelectPlayers(o); },
                (c) =>
                {
                    // The parameter is a selection keyword; an unknown keyword, or a parameter
                    // that is not a string, leaves the command disabled.
                    if (c == null || Session.PlayerList == null) return false;
                    switch ((c as string).ToLower())
                    {
                        case "all":
                            return Session.PlayerList.Any(p => !p.Selected);
                        case "none":
                            return Session.PlayerList.Any(p => p.Selected);
                        case "active":
                            // Enabled only if some player is active and the selection differs from
                            // the active set. For example, with A active and selected and B
                            // inactive and unselected, the selection already matches and the
                            // command stays disabled.
                            return Session.PlayerList.Any(p => p.Active) && (Session.PlayerList.Any(p => p.Active && !p.Selected) || Session.PlayerList.Any(p => !p.Active && p.Selected));
                        case "inactive":
                            return Session.PlayerList.Any(p => !p.Active) && (Session.PlayerList.Any(p => !p.Active && !p.Selected) || Session.PlayerList.Any(p => p.Active && p.Selected));
                        default:
                            return false;
                    }
                });
            RemoveTimeActionCommand = new RelayCommand((o) => { RemoveTimeAction(o); }, 
                (c) =>
                {
                    if (c == null || Session.SelectedPlayer == null)
                        return false;
                    TimeActionModel timeAction = c as TimeActionModel;
                    // Only the newest time action of the selected player can be removed, so
                    // earlier starts and stops can't be taken out of the middle of the sequence.
                    return Session.SelectedPlayer.TimeActions.LastOrDefault() == timeAction;
                });
            StartEditTimeActionCommand = new RelayCommand((o) =>
            {
                if (o != null && o is TimeActionModel)
                {
                    Session.SelectedPlayer.TimeActions.First(t => t == o);
                }
            },
                (c) =>
                {
                    if (c == null || Session.SelectedPlayer == null)
                        return false;
                    TimeActionModel timeAction = c as TimeActionModel;
                    return Session.SelectedPlayer.TimeActions.LastOrDefault() == timeAction;
                });
            EndEditTimeActionCommand = new RelayCommand((o) => { EndEditTimeAction(o); }, null);
        }

        private void AddPlayer()
        {
            // Keep the text in AddPlayerName textbox in edit mode after button is pressed.
            OnFocusRequested("AddPlayerName");
            if (AddPlayerName != "" && !Session.PlayerList.Any(p => p.Name.ToLower() == AddPlayerName.ToLower()))
            {
                // The index counter is raised before the player is created, so the new player
                // receives the incremented value; RemovePlayer lowers it again.
                ++Session.CurrentPlayerIndex;
                Session.PlayerList.Add(new PlayerModel
                {
                    Name = AddPlayerName,
                    Index = Session.CurrentPlayerIndex,
                    SkillPercent = AddSkillPercent
                });
                // Resetting through the properties rather than the fields raises change
                // notifications, which clear the input boxes.
                AddPlayerName = "";
                AddSkillPercent = 100;
                Session.WriteAppState();
            }
        }

        private void RemovePlayer(object playerObject)
        {
            if (playerObject != null && playerObject is PlayerModel)
            {
                PlayerModel player = playerObject as PlayerModel;
                int removedIndex = player.Index; // Save for reindexing
                // The counter drops by one per removal, which keeps it equal to the highest index
                // as long as indexes stay dense.
                --Session.CurrentPlayerIndex;
                Session.PlayerList.Remove(player);
                // Recalculate the indexes of the remaining players
                List<PlayerModel> changeIndex = Session.PlayerList.ToList();
                changeIndex.Sort(Comparer<PlayerModel>.Create((x, y) => x.Index.CompareTo(y.Index)));
                // Players above the removed index move down by one to close the gap. For example,
                // with indexes 1, 2 and 3, removing index 2 turns 3 into 2, and the counter goes
                // from 3 to 2.
                changeIndex.ForEach(p => p.Index = p.Index > removedIndex ? p.Index - 1 : p.Index);
                // The removed player's time no longer counts, so the session times are
                // recalculated before saving.
                UpdateTimes();
                Session.WriteAppState();
            }
        }

        private void EditSelectedPlayerName(object playerNameObject)
        {
            string playerName = playerNameObject as string;
            // The comparison is case-sensitive, so a change of casing alone is a rename; the
            // duplicate check below, like the command's can-execute, skips the player itself.
            if (playerName != null && Session.SelectedPlayer.Name != playerName)
            {
                if (playerName != "" && !Session.PlayerList.Any(p => p != Session.SelectedPlayer && p.Name.ToLower() == playerName.ToLower()))
                {
                    Session.SelectedPlayer.Name = playerName;
                    Session.WriteAppState();
                }
                else
                {
                    // Revert to previous name
                    EditPlayerName = Session.SelectedPlayer.Name;
                }
            }
        }

        private void EditSkillValue(object skillValueObject)
        {
            if (Session.SelectedPlayer == null) return;
            // A value of any type other than a boxed int is ignored, leaving both the player and
            // the edit box unchanged.
            if (skillValueObject is int)
            {
                int skill = (int)skillValueObject;
                if (Session.SelectedPlayer?.SkillPercent != skill)
                {
                    if (skill < 0 || skill > 100)
                    {
                        // Revert to the previous value
                        EditSkillPercent = Session.SelectedPlayer.SkillPercent;
                    }
                    else
                    {
                        Session.SelectedPlayer.SkillPercent = skill;
                        Session.WriteAppState();
                    }
                }
            }
        }

        private void SelectPlayers(object optionObject)
        {
            if (optionObject == null || Session.PlayerList == null) return;
            // The keywords match the ones accepted by SelectCommand's can-execute, compared
            // without regard to case.
            switch ((optionObject as string).ToLower())
            {
                case "all":
                    Session.PlayerList.ToList().ForEach(p => p.Selected = true);
                    break;
                case "none":
                    Session.PlayerList.ToList().ForEach(p => p.Selected = false);
                    break;
                case "active":
                    // "active" replaces the whole selection with exactly the active players,
                    // deselecting any inactive ones.
                    Session.PlayerList.ToList().ForEach(p => p.Selected = p.Active);
                    break;
                case "inactive":
                    Session.PlayerList.ToList().ForEach(p => p.Selected = !p.Active);
                    break;
            }
        }

        private void StartPlayerTimer()
        {
            // One timestamp is taken once and shared, so all players started together get
            // identical start times.
            DateTime timeStamp = DateTime.Now;
            foreach (PlayerModel player in Session.PlayerList.Where(p => p.Selected && !p.Active))
            {
                // Players that are already active are skipped, so a running timer never gets a
                // second start entry.
                player.TimeActions.Add(new TimeActionModel { TimeStamp = timeStamp, StartAction = true });
            }
            UpdateTimes();
            Session.WriteAppState();
        }

        private void StopPlayerTimer()
        {
            DateTime timeStamp = DateTime.Now;
            foreach (PlayerModel player in Session.PlayerList.Where(p => p.Selected && p.Active))
            {
                player.TimeActions.Add(new TimeActionModel { TimeStamp = timeStamp, StartAction = false });
            }
            // Times are recalculated only once no player is reported active.
            if (Session.PlayerList.All(p => !p.Active)) UpdateTimes();
            Session.WriteAppState();
        }

        private void RemoveTimeAction(object timeAction)
        {
            if (timeAction != null && timeAction is TimeActionModel)
            {
                // The can-execute delegate limits this to the selected player's newest time
                // action.
                Session.SelectedPlayer.TimeActions.Remove((TimeActionModel)timeAction);
                UpdateTimes();
                Session.WriteAppState();
            }
        }

        private void EndEditTimeAction(object timeActionObject)
        {
            // A direct cast: a null parameter returns, but an object of another type throws.
            TimeActionModel timeAction = (TimeActionModel)timeActionObject;
            if (timeAction == null) return;
            string timestamp = TimeStampEdit;

            if (timestamp != null)
            {
                // The text is tried both as a short date in the current culture and as a 24-hour
                // invariant time; at most one normally matches.
                bool isDate = DateTime.TryParseExact(timestamp, "d", CultureInfo.CurrentCulture, DateTimeStyles.None, out var parsedDate);
                bool isTime = DateTime.TryParseExact(timestamp, "HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out var parsedTime);

                if (isDate)
                {
                    DateTime original = timeAction.TimeStamp;
                    DateTime edited = new DateTime(
                            parsedDate.Year, parsedDate.Month, parsedDate.Day, original.Hour, original.Minute, original.Second);
                    timeAction.TimeStamp = edited;
                }
                if (isTime)
                {
                    DateTime original = timeAction.TimeStamp;
                    DateTime edited = new DateTime(
                            original.Year, original.Month, original.Day, parsedTime.Hour, parsedTime.Minute, parsedTime.Second);
                    timeAction.TimeStamp = edited;
                }
                // This runs even when neither format parsed, so unparsable text leaves the
                // timestamp unchanged but still triggers a recalculation and save.
                Session.SelectedPlayer.UpdatePlayerTimes();
                UpdateTimes();
                Session.WriteAppState();
            }
        }

        private void UpdateTimes()
        {
            // Active percentages are updated before mission times, and subscribers are notified
            // only after both are done.
            Session.UpdatePlayerActivePercent();
            Session.UpdateMissionTimes();
            OnTimesChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// The event is static, so subscribers hear updates from every PlayerVM instance and must
        /// unsubscribe themselves to avoid being kept alive.
        /// </summary>
        public static event EventHandler TimesChanged;

        protected virtual void OnTimesChanged(object sender, EventArgs e)
        {
            // Invoke the event if any subscribers are listening
            TimesChanged?.Invoke(sender, e);
        }

        // Event for AddPlayerName textbox focus request
        public event EventHandler<FocusRequestedEventArgs> FocusRequested;
        /// <summary>
        /// The property name tells the view which input to focus; AddPlayer passes "AddPlayerName".
        /// </summary>
        protected virtual void OnFocusRequested(string propertyName)
        {
            FocusRequested?.Invoke(this, new FocusRequestedEventArgs(propertyName));
        }
    }
}
