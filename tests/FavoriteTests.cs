/*
 * Tests moving players and materials between the session and its favorites lists: repeated adds
 * update an entry rather than duplicate it, selected favorites are copied back into the session
 * and removed, and favorites are written to Favorites.dat in the session folder.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace MiningTimer.Tests
{
    public class FavoriteTests : SessionTest
    {
        private readonly FavoritePlayerVM players = new FavoritePlayerVM();
        private readonly FavoriteMaterialVM materials = new FavoriteMaterialVM();

        public FavoriteTests()
        {
            // Favorites are cleared here, on top of the base constructor's new mission, so each
            // test starts with none.
            Session.FavoritePlayerList.Clear();
            Session.FavoriteMaterialList.Clear();
        }

        [Fact]
        public void SelectedPlayersBecomeFavoritesOnceAndReadBack()
        {
            var bob = new PlayerModel { Name = "Bob", SkillPercent = 40, Selected = true };
            Session.PlayerList.Add(bob);
            Session.PlayerList.Add(new PlayerModel { Name = "Ann", SkillPercent = 90 });
            // With no favorites yet there is nothing selected to copy back, so the command is
            // disabled.
            Assert.False(players.AddFavoriteToPlayerCommand.CanExecute(null));

            players.AddPlayerToFavoriteCommand.Execute(null);
            bob.SkillPercent = 60;
            // Only Bob is selected; this second add, after his skill was raised, updates his
            // existing favorite, hence a single entry with 60.
            players.AddPlayerToFavoriteCommand.Execute(null);

            var favorite = Assert.Single(Session.FavoritePlayerList);
            Assert.Equal(("Bob", 60, true), (favorite.Name, favorite.SkillPercent, favorite.IsSimple));
            Assert.True(File.Exists(Path.Combine(Session.CurrentPath, "Favorites.dat")));
            Session.FavoritePlayerList.Clear();
            // Reading back from the file after clearing shows that the favorite was saved and not
            // only held in memory.
            Session.ReadFavoriteState();
            Assert.Equal(("Bob", 60), (Session.FavoritePlayerList[0].Name, Session.FavoritePlayerList[0].SkillPercent));
        }

        [Fact]
        public void SelectedFavoritesJoinSessionAndAreRemoved()
        {
            Session.PlayerList.Add(new PlayerModel { Name = "Bob", Index = 1 });
            Session.CurrentPlayerIndex = 1;
            foreach (var name in new[] { "Bob", "Cid", "Dan" })
                Session.FavoritePlayerList.Add(new SimplePlayerModel { Name = name, SkillPercent = 70, Selected = name != "Dan" });

            // Bob and Cid are selected; Bob already plays, so only Cid is added, getting index 2,
            // skill 70 and IsSimple false.
            players.AddFavoriteToPlayerCommand.Execute(null);

            Assert.Equal(new[] { "Bob", "Cid" }, Session.PlayerList.Select(p => p.Name));
            Assert.Equal((2, 70, false), (Session.PlayerList[1].Index, Session.PlayerList[1].SkillPercent, Session.PlayerList[1].IsSimple));

            // Removal takes the selected favorites Bob and Cid, leaves Dan, and the saved file
            // still names Dan.
            players.RemoveFavoriteCommand.Execute(null);
            Assert.Equal("Dan", Assert.Single(Session.FavoritePlayerList).Name);
            Assert.Contains("Dan", File.ReadAllText(Path.Combine(Session.CurrentPath, "Favorites.dat")));
        }

        [Fact]
        public void MaterialFavoritesGoBackToTheirOwnList()
        {
            Session.MaterialList.Add(new MaterialModel { Name = "Iron", PricePerUnit = 2, Billable = true, IsConsumable = false, Selected = true });
            Session.ConsumableList.Add(new MaterialModel { Name = "Fuel", PricePerUnit = 5, IsConsumable = true, Selected = true });
            Session.ConsumableList.Add(new MaterialModel { Name = "Iron", IsConsumable = true, Selected = true });

            // All three are selected, but the consumable Iron shares its name with the ore already
            // taken, so only Iron and Fuel become favorites.
            materials.AddMaterialToFavoriteCommand.Execute(null);
            Assert.Equal(new[] { "Iron", "Fuel" }, Session.FavoriteMaterialList.Select(m => m.Name));

            Session.MaterialList.Clear();
            Session.ConsumableList.Clear();
            Session.FavoriteMaterialList.ToList().ForEach(m => m.Selected = true);
            // Each favorite returns to its own list: Iron to the materials with price 2 and its
            // billing flag, Fuel to the consumables.
            materials.AddFavoriteToMaterialCommand.Execute(null);
            Assert.Equal(("Iron", 2m, true), (Session.MaterialList.Single().Name, Session.MaterialList[0].PricePerUnit, Session.MaterialList[0].Billable));
            Assert.Equal(("Fuel", true), (Session.ConsumableList.Single().Name, Session.ConsumableList[0].IsConsumable));

            Session.FavoriteMaterialList[0].Selected = false;
            // Only Fuel is still selected, so it alone is removed.
            materials.RemoveFavoriteCommand.Execute(null);
            Assert.Equal("Iron", Assert.Single(Session.FavoriteMaterialList).Name);
        }
    }
}
