/*
 * A view model that moves selected items between the session's material and consumable lists and
 * its favorites list, all reached through the shared SessionModel instance. Each command is
 * enabled only while something relevant is selected. Changes to the favorites list are saved
 * through WriteFavoriteState.
 */
using System.Linq;

namespace MiningTimer
{
  public class FavoriteMaterialVM : BaseModel
  {
    public SessionModel Session { get; set; }

    public RelayCommand AddMaterialToFavoriteCommand { get; private set; }
    public RelayCommand AddFavoriteToMaterialCommand { get; private set; }
    public RelayCommand RemoveFavoriteCommand { get; set; }

    public FavoriteMaterialVM()
    {
      Session = SessionModel.Instance;
      // Because && binds tighter than ||, the command is enabled when either list exists and has a
      // selected item.
      AddMaterialToFavoriteCommand = new RelayCommand(o => AddMaterialToFavorite(),
        c => Session.MaterialList != null && Session.MaterialList.Any(m => m.Selected) ||
          Session.ConsumableList != null && Session.ConsumableList.Any(con => con.Selected));
      AddFavoriteToMaterialCommand = new RelayCommand(o => AddFavoriteToMaterial(),
        c => Session.FavoriteMaterialList != null && Session.FavoriteMaterialList.Any(m => m.Selected));
      RemoveFavoriteCommand = new RelayCommand(o => RemoveFavorite(),
        c => Session.FavoriteMaterialList != null && Session.FavoriteMaterialList.Any(m => m.Selected));
    }

    private void AddMaterialToFavorite()
    {
      foreach (MaterialModel material in Session.MaterialList.Where(m => m.Selected).OrderBy(m => m.Name))
      {
        // Names act as identity: a favorite with the same name blocks the copy, and a single
        // favorites list holds both materials and consumables.
        if (!Session.FavoriteMaterialList.Any(m => m.Name == material.Name))
        {
          Session.FavoriteMaterialList.Add(new SimpleMaterialModel(material));
        }
      }
      foreach (MaterialModel material in Session.ConsumableList.Where(m => m.Selected).OrderBy(m => m.Name))
      {
        if (!Session.FavoriteMaterialList.Any(m => m.Name == material.Name))
        {
          Session.FavoriteMaterialList.Add(new SimpleMaterialModel(material));
        }
      }
      Session.WriteFavoriteState();
    }

    private void AddFavoriteToMaterial()
    {
      foreach (SimpleMaterialModel material in Session.FavoriteMaterialList.Where(p => p.Selected).OrderBy(p => p.Name))
      {
        // A null IsConsumable counts as not consumable, so such a favorite goes to the material
        // list.
        if (material.IsConsumable != null && material.IsConsumable == true)
        {
          if (!Session.ConsumableList.Any(p => p.Name == material.Name))
          {
            Session.ConsumableList.Add(new MaterialModel(material));
          }
        }
        else
        {
          if (!Session.MaterialList.Any(p => p.Name == material.Name))
          {
            Session.MaterialList.Add(new MaterialModel(material));
          }
        }
      }
    }

    private void RemoveFavorite()
    {
      // ToArray takes a snapshot of the selection first, because removing from the collection
      // while the Where query is enumerating it would throw.
      foreach (SimpleMaterialModel material in Session.FavoriteMaterialList.Where(m => m.Selected).ToArray())
        Session.FavoriteMaterialList.Remove(material);
      Session.WriteFavoriteState();
    }
  } // class FavoriteMaterialVM
} // namespace MiningTimer
