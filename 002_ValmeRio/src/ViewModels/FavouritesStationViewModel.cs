/*
 * Stores and queries a user's favourite stations in the local Realm database opened with the app's
 * shared configuration. Other view models use the static helpers to add, remove and look up a
 * favourite by user id and station id. LoadFavourites fills the bindable Favourites list for one
 * user.
 */
using System.Collections.Generic;
using System.Linq;
using Realms;
using ValmeRio.Models;

namespace ValmeRio.ViewModels
{
    public class FavouritesStationViewModel : VallaraViewModel
    {
        private List<FavouriteStationModel> _favourites;
        public List<FavouriteStationModel> Favourites
        {
            get
            {
                return _favourites;
            }
            private set
            {
                _favourites = value;
                OnPropertyChanged("Favourites");
            }
        }

        public FavouritesStationViewModel()
        {
            Title = "Favourites";
        }

        public override async System.Threading.Tasks.Task<Helpers.CmdResult> Init()
        {
            return await base.Init();
        }

        public static void AddToFavourite(FavouriteStationModel model)
        {
            if (model == null)
            {
                return;
            }

            bool update = false;
            Realm realm = null;
            // The assignment inside the condition sets update to true only for an object a Realm
            // already holds, so Add rewrites it in its own Realm. An unmanaged object is added as
            // new to the default-config Realm.
            if (update = model.IsManaged)
            {
                realm = model.Realm;
            }
            else
            {
                realm = Realm.GetInstance(VallaraApp.Instance.RealmConfig);
            }

            realm.Write(() => { realm.Add(model, update); });
        }

        public static void RemoveFromFavourite(FavouriteStationModel model)
        {
            if (model == null)
            {
                return;
            }

            Realm realm = null;
            if (model.IsManaged)
            {
                realm = model.Realm;
            }
            else
            {
                realm = Realm.GetInstance(VallaraApp.Instance.RealmConfig);
                // Realm can only remove a managed object, so an unmanaged model is swapped for the
                // stored favourite with the same user and station ids.
                model = GetFavouriteBy(model.UserId, model.StationId);
            }

            using (var trans = realm.BeginWrite())
            {
                realm.Remove(model);
                trans.Commit();
            }
        }

        public static bool IsFavourite(int userId, int stationId)
        {
            return GetFavouriteBy(userId, stationId) != null;
        }

        public static FavouriteStationModel GetFavouriteBy(int userId, int stationId)
        {
            var realm = Realm.GetInstance(VallaraApp.Instance.RealmConfig);
            // Both ids must match. The first match is returned, or null when there is none.
            return realm.All<FavouriteStationModel>().Where(s => s.StationId == stationId && s.UserId == userId).FirstOrDefault();
        }

        public void LoadFavourites(int userId)
        {
            var realm = Realm.GetInstance(VallaraApp.Instance.RealmConfig);
            // ToList takes a snapshot of the matching rows, so later additions or removals in
            // Realm do not change the list until this method runs again.
            Favourites = (from model in realm.All<FavouriteStationModel>()
                          where model.UserId == userId
                          select model).ToList();
        }
    }
}
