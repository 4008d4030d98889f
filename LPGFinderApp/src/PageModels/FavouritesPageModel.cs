/*
 * Shows the user's favourite stations, stored through IFavouriteSettings. A private collection is
 * exposed through the read-only Stations wrapper. RefreshStations reloads it each time the view
 * appears and after every removal, and it updates AreStationsAvailable. RemoveCommand deletes the
 * station passed as its parameter. GotoDetailsPageCommand opens StationPageModel for
 * SelectedStation.
 */
namespace LPGFinderApp.PageModels
{
    using System.Collections.ObjectModel;
    using System.Windows.Input;
    using Helpers;
    using Models;
    using Xamarin.Forms;

    public partial class FavouritesPageModel : FreshMvvm.FreshBasePageModel
    {
        /// <summary>
        /// Only this class changes this collection; the view sees those changes through the
        /// read-only wrapper built in the constructor.
        /// </summary>
        readonly ObservableCollection<Station> _stations = new ObservableCollection<Station>();
        private readonly IFavouriteSettings _settings;
        readonly Command _removeCommand;

        public FavouritesPageModel(IFavouriteSettings settings)
        {
            _settings = settings;
            _removeCommand = new Command(RemoveStation);
            // The wrapper is created once over _stations, so later Clear and Add calls on
            // _stations show through without replacing Stations.
            Stations = new ReadOnlyObservableCollection<Station>(_stations);
        }

        private void RemoveStation(object parameter)
        {
            // A null parameter or a non-Station parameter is ignored.
            var station = parameter as Station;
            if (station == null)
            {
                return;
            }

            _settings.Remove(station);
            // The list is reloaded from settings instead of having one item removed, so it always
            // matches what is stored.
            RefreshStations();
        }

        ReadOnlyObservableCollection<Station> _readOnlyStations;

        public ReadOnlyObservableCollection<Station> Stations
        {
            get { return _readOnlyStations; }
            private set
            {
                if (Equals(_readOnlyStations, value))
                {
                    return;
                }
                _readOnlyStations = value;
                RaisePropertyChanged();
            }
        }

        Station _selectedStation;

        public Station SelectedStation
        {
            get { return _selectedStation; }
            set
            {
                if (Equals(_selectedStation, value))
                {
                    return;
                }
                _selectedStation = value;
                RaisePropertyChanged();
            }
        }

        bool _areStationsAvailable;

        public bool AreStationsAvailable
        {
            get { return _areStationsAvailable; }

            set
            {
                if (_areStationsAvailable == value)
                {
                    return;
                }
                _areStationsAvailable = value;
                RaisePropertyChanged();
            }
        }

        protected override void ViewIsAppearing(object sender, System.EventArgs e)
        {
            RefreshStations();
        }


        /// <summary>
        /// Reloads the favourites from the settings.
        /// </summary>
        private void RefreshStations()
        {
            _stations.Clear();
            // Adds each loaded station in the order the settings return them.
            _settings.LoadFavouriteStations().Apply(_stations.Add);
            // For example, zero loaded stations gives false.
            AreStationsAvailable = _stations.Count > 0;
        }

        public ICommand RemoveCommand
        {
            get { return _removeCommand; }
        }

        public FreshAwaitCommand GotoDetailsPageCommand
        {
            get
            {
                return new FreshAwaitCommand(async (o, source) =>
                {
                    // The command parameter must be the ListView, or the cast throws. The list is
                    // disabled while the details page is pushed so repeated taps can't push it
                    // twice, then enabled again.
                    var listView = (ListView)o;
                    listView.IsEnabled = false;
                    await CoreMethods.PushPageModel<StationPageModel>(SelectedStation);
                    source.SetResult(true);
                    listView.IsEnabled = true;
                });
            }
        }
    }
}
