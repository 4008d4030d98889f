/*
 * Main menu. Each of its four commands pushes one page model: the station list, the new-station
 * form, the disclaimer or the favourites.
 */
namespace LPGFinderApp.PageModels
{
    using System.Windows.Input;
    using Helpers;

    public class MainMenuPageModel : FreshMvvm.FreshBasePageModel
    {
        public ICommand ShowStations
        {
            get
            {
                // Each read of the property builds a new command; source is completed with null
                // only after the push has finished.
                return new FreshAwaitCommand(async (o, source) =>
                {
                    await CoreMethods.PushPageModel<StationListPageModel>();
                    source.SetResult(null);
                });
            }
        }

        public ICommand AddNewStation
        {
            get
            {
                return new FreshAwaitCommand(async (o, source) =>
                {
                    await CoreMethods.PushPageModel<NewStationPageModel>();
                    source.SetResult(null);
                });
            }
        }

        public ICommand ShowInfoCommand
        {
            get
            {
                return new FreshAwaitCommand(async (o, source) =>
                {
                    await CoreMethods.PushPageModel<DisclaimerPageModel>();
                    source.SetResult(null);
                });
            }
        }

        public ICommand GotoFavouritesCommand
        {
            get
            {
                return new FreshAwaitCommand(async (o, source) =>
                {
                    await CoreMethods.PushPageModel<FavouritesPageModel>();
                    source.SetResult(null);
                });
            }
        }
    }
}
