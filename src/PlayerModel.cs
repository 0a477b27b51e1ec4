/*
 * Tracks one player's timed session and collected results, keeping derived totals in step with two
 * observable collections. Each change to TimeActions recomputes Active, StartTime, EndTime,
 * ActiveTime and FullTime from the recorded start and stop entries. Each change to Results
 * recomputes the price and quantity sums. Setters raise property-change notifications so bound
 * views refresh. The time-derived values are excluded from XML and are rebuilt by
 * UpdatePlayerTimes.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Xml.Serialization;

namespace MiningTimer
{
   public class PlayerModel : PlayerBaseModel
   {
      private bool active;

      private int index;


      private DateTime? startTime;

      private DateTime? endTime;

      private TimeSpan? activeTime;

      private TimeSpan? fullTime;


      private decimal missionActiveTimePercent;

      private decimal resultPriceSum;

      private uint resultQtySum;

      bool isWarning;

      decimal skillTimePercent;

      /// <summary>
      /// Set only by UpdatePlayerTimes; true when the last time action is a start.
      /// </summary>
      [XmlIgnoreAttribute]
      public bool Active
      {
         get => active;
         private set
         {
            if (active != value)
            {
               active = value;
               NotifyPropertyChanged("Active");
            }
         }
      }

      public override bool Selected
      {
         get
         {
            return base.Selected;
         }
         set
         {
            base.Selected = value;
         }
      }

      public int Index
      {
         get => index;
         set
         {
            if (index != value)
            {
               index = value;
               NotifyPropertyChanged("Index");
            }
         }
      }
      [XmlIgnoreAttribute]
      public DateTime? StartTime
      {
         get => startTime;
         private set
         {
            if (startTime != value)
            {
               startTime = value;
               NotifyPropertyChanged("StartTime");
            }
         }
      }

      [XmlIgnoreAttribute]
      public DateTime? EndTime { get => endTime;
         private set
         {
            if (endTime != value)
            {
               endTime = value;
               NotifyPropertyChanged("EndTime");
            }
         } }

      [XmlIgnoreAttribute]
      public TimeSpan? ActiveTime 
      { 
         get => activeTime; 
         private set 
         {
            if (activeTime != value)
            {
               activeTime = value;
               NotifyPropertyChanged("ActiveTime");
            }
         } 
      }   

      [XmlIgnoreAttribute]
      public TimeSpan? FullTime
      {
         get => fullTime;
         private set
         {
            if (fullTime != value)
            {
               fullTime = value;
               NotifyPropertyChanged("FullTime");
            }
         }
      }

      /// <summary>
      /// Unlike the change-checked setters, this one and the two sum setters below notify on every
      /// assignment, even of an equal value.
      /// </summary>
      public decimal MissionActiveTimePercent
      {
         get => missionActiveTimePercent;
         set
         {
            missionActiveTimePercent = value;
            NotifyPropertyChanged("MissionActiveTimePercent");
         }
      }
      public decimal ResultPriceSum
      {
         get => resultPriceSum;
         set
         {
            resultPriceSum = value ;
            NotifyPropertyChanged("ResultPriceSum");
         }
      }

      public uint ResultQtySum
      {
         get => resultQtySum;
         set
         {
            resultQtySum = value;
            NotifyPropertyChanged("ResultQtySum");
         }
      }

      [XmlIgnoreAttribute]
      public bool IsWarning
      {
         get => isWarning;
         set
         {
            if (isWarning != value)
            {
               isWarning = value;
               NotifyPropertyChanged("IsWarning");
            }
         }
      }

		public decimal SkillTimePercent
		{
			get => skillTimePercent;
			set
			{
            if (skillTimePercent != value)
            {
               skillTimePercent = value;
               NotifyPropertyChanged("SkillTimePercent");
            }
			}
		}

		public ObservableCollection<TimeActionModel> TimeActions { get; set; }
      public ObservableCollection<ResultModel> Results { get; set; }


      /// <summary>
      /// Chains to the parameterless constructor first, so the collections and their handlers exist
      /// before the copied values are set.
      /// </summary>
      public PlayerModel(PlayerBaseModel playerBase) : this()
      {
         IsSimple = false;
         Name = playerBase.Name;
         SkillPercent = playerBase.SkillPercent;
      }

      /// <summary>
      /// The handlers are attached only to the collections created here. A collection assigned
      /// later through a property setter is not watched, and edits to an item's own properties
      /// raise no CollectionChanged.
      /// </summary>
      public PlayerModel()
      {
         TimeActions = new ObservableCollection<TimeActionModel>();
         TimeActions.CollectionChanged += TimeActions_CollectionChanged;
         Results = new ObservableCollection<ResultModel>();
         Results.CollectionChanged += Results_CollectionChanged;
      }

      /// <summary>
      /// Rebuilds the time-derived properties from TimeActions in list order. When given,
      /// currentTime stands in for the stop of a still-open interval and for EndTime while active.
      /// </summary>
      public void UpdatePlayerTimes(DateTime? currentTime = null)
      {
         // Active means the most recent action is a start; an empty list gives false.
         Active = TimeActions.Count > 0 && TimeActions.Last().StartAction;

         if (TimeActions.Any(t => t.StartAction == true))
            StartTime = TimeActions.First(t => t.StartAction == true).TimeStamp;
         else
            StartTime = null;
         // EndTime is the last recorded stop, even when a later start follows it, unless the next
         // step replaces it.
         if (TimeActions.Any(t => t.StartAction == false))
            EndTime = TimeActions.Last(t => t.StartAction == false).TimeStamp;
         else
            EndTime = null;

         if (Active && currentTime != null)
            EndTime = currentTime.Value;

         if (TimeActions.Any(t => t.StartAction == true))
         {
            DateTime start = DateTime.MaxValue;
            DateTime stop = DateTime.MinValue;

            TimeSpan calcActiveTime = TimeSpan.Zero;

            // Entries are read in pairs, index i as a start and i+1 as its stop, so i advances by
            // two per pass. start and stop carry over between passes. Example: start 10:00, stop
            // 10:30, start 11:00 with currentTime 11:20 adds 30 and then 20 minutes, 50 in total.
            // Without currentTime, the open pair reuses the 10:30 stop, which is not after 11:00,
            // so only 30 minutes count.
            for (int i = 0; i < TimeActions.Count; i++)
            {
               if (TimeActions[i].StartAction)
                  start = TimeActions[i].TimeStamp;

               i++;
	            if (i < TimeActions.Count && TimeActions[i].StartAction == false)
	            {
		            stop = TimeActions[i].TimeStamp;
	            }
               else if ( currentTime != null)
               { 
                  stop = currentTime.Value;
               }

               // Skips zero or negative spans, such as an open interval with no currentTime.
               if (stop > start)
                  calcActiveTime += (stop - start);
            }
            ActiveTime = calcActiveTime;
         }
         else
         {
            ActiveTime = null;
         }
         // Example: a StartTime of 10:00 and an EndTime of 11:15 give 1:15. When EndTime is not
         // later than StartTime, FullTime keeps its previous value rather than being cleared.
         if (StartTime != null && EndTime != null)
         {
            if (EndTime.Value > StartTime.Value)
               FullTime = EndTime - StartTime;
         }
         else
         {
            FullTime = null;
         }
      }

      /// <summary>
      /// ResultQtySum is reset and then added to in place, so bound views get one notification for
      /// the reset and one for each result.
      /// </summary>
      public void UpdateResultSum()
      {
         ResultPriceSum = Results.Sum(r => r.PriceTotal);
         ResultQtySum = 0;
         foreach (var result in Results)
            ResultQtySum += result.Quantity;
      }


      /// <summary>
      /// Passes no current time, so after a collection edit an open interval adds nothing to
      /// ActiveTime and EndTime reflects only recorded stops.
      /// </summary>
      private void TimeActions_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
      {
         UpdatePlayerTimes();
      }

      private void Results_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
      {
         UpdateResultSum();
      }
   }
}
