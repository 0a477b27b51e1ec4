/*
 * Lets the user copy selected session players into a persisted favorites list, copy selected
 * favorites back into the session's player list, and delete selected favorites. Each command reads
 * and changes the lists of the shared SessionModel.Instance object, which MaterialVM also uses.
 * Adding and removing favorites write the favorite state afterwards. Copying favorites into the
 * player list does not write that state.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MiningTimer
{
    public class FavoritePlayerVM : BaseModel
    {
        public SessionModel Session { get; set; }
        public RelayCommand AddPlayerToFavoriteCommand { get; private set; }
        public RelayCommand AddFavoriteToPlayerCommand { get; private set; }
        public RelayCommand RemoveFavoriteCommand { get; set; }

        public FavoritePlayerVM() 
        {
            // Commands below test Session's lists on each can-run check, so they see changes other
            // view models make to the same session.
            Session = SessionModel.Instance;
            AddPlayerToFavoriteCommand = new RelayCommand(o => { AddPlayerToFavorite(); }, 
                c => { return Session.PlayerList != null && Session.PlayerList.Any(p => p.Selected); });
            AddFavoriteToPlayerCommand = new RelayCommand(o => { AddFavoriteToPlayer(); },
                c => { return Session.FavoritePlayerList != null && Session.FavoritePlayerList.Any(p => p.Selected); });
            RemoveFavoriteCommand = new RelayCommand(o => { RemoveFavorite(); },
                c => { return Session.FavoritePlayerList != null && Session.FavoritePlayerList.Any(p => p.Selected); });
        }

        private void AddPlayerToFavorite()
        {
            foreach (PlayerBaseModel player in Session.PlayerList.Where(p => p.Selected).OrderBy(p => p.Name))
            {
                // Names are the identity key. A player already in favorites only refreshes that
                // favorite's SkillPercent. For example, selected Bob at 40 updates a favorite Bob
                // at 30 to 40 and adds no duplicate. Single throws if two favorites share that
                // name.
                if (Session.FavoritePlayerList.Any(p => p.Name == player.Name))
                {
                    Session.FavoritePlayerList.Single(p => p.Name == player.Name).SkillPercent = player.SkillPercent;
                    continue;
                }
                Session.FavoritePlayerList.Add(new SimplePlayerModel(player));
            }
            Session.WriteFavoriteState();
        }

        private void AddFavoriteToPlayer()
        {
            foreach (PlayerBaseModel favPlayer in Session.FavoritePlayerList.Where(p => p.Selected).OrderBy(p => p.Name))
            {
                // A favorite whose name is already in the player list is skipped, so repeated use
                // adds nobody twice.
                if (Session.PlayerList.Any(p => p.Name == favPlayer.Name)) continue;

                // The counter is raised before use, so each added player takes the next number.
                // With CurrentPlayerIndex at 3, adding Ann and Bob gives them 4 and 5, in name
                // order.
                Session.CurrentPlayerIndex++;
                Session.PlayerList.Add(new PlayerModel(favPlayer)
                {
                    Index = Session.CurrentPlayerIndex
                });
            }
        }

        private void RemoveFavorite()
        {
            // ToArray snapshots the selection first, because removing items while enumerating the
            // live collection would throw.
            foreach (SimplePlayerModel item in Session.FavoritePlayerList.Where(p => p.Selected).ToArray())
                Session.FavoritePlayerList.Remove(item);

            Session.WriteFavoriteState();
        }
    }
}
