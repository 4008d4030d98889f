/*
 * Lists LPG stations near a location. Init loads them with a null position on first show, and
 * ReverseInit reloads them with the position EnterPositionPageModel hands back. ShowStations gets
 * a provider from ILocationProviderFactory, determines the location and, if one is found, asks the
 * service for stations at its latitude and longitude, wrapping each result in a Station.
 * IsLocationAvailable and AreStationsAvailable together drive ShowStationsList and
 * ShowNoStationsMessage. After a successful load, a static counter decides whether an interstitial
 * ad is shown.
 */
namespace LPGFinderApp.PageModels
{
    using System;
    using System.Collections.ObjectModel;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Acr.UserDialogs;
    using Helpers;
    using LPGStationWebServiceAPI.Contracts;
    using Models;
    using Resources;
    using Views;
    using Xamarin.Forms;

    public class StationListPageModel : FreshMvvm.FreshBasePageModel
    {
        private readonly IInterstitialAdManager _interstitialAdManager;
        private readonly ILocationProviderFactory _locationProviderFactory;
        private readonly ILpgStationService _lpgStationService;
        private readonly IUserDialogs _userDialogs;

        public StationListPageModel(ILpgStationService lpgStationService, IUserDialogs userDialogs,
            IInterstitialAdManager interstitialAdManager, ILocationProviderFactory locationProviderFactory)
        {
            _lpgStationService = lpgStationService;
            _userDialogs = userDialogs;
            _interstitialAdManager = interstitialAdManager;
            _locationProviderFactory = locationProviderFactory;

            // Both fields already default to false, so these setters return early and raise
            // nothing.
            AreStationsAvailable = false;
            IsLocationAvailable = false;

            Stations = new ObservableCollection<Station>();
        }

        /// <summary>
        /// The list shows only when both flags are true. The no-stations message shows when a
        /// location is known but no stations are. With no location, both are false.
        /// </summary>
        public bool ShowStationsList
        {
            get { return AreStationsAvailable && IsLocationAvailable; }
        }

        public bool ShowNoStationsMessage
        {
            get { return !AreStationsAvailable && IsLocationAvailable; }
        }

        public ObservableCollection<Station> Stations { get; }

        /// <summary>
        /// Static, so the ad schedule is shared by every instance and survives re-creating the
        /// page.
        /// </summary>
        private static int _counter;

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

        bool _isLocationAvailable;

        public bool IsLocationAvailable
        {
            get { return _isLocationAvailable; }
            set
            {
                if (_isLocationAvailable == value)
                {
                    return;
                }
                _isLocationAvailable = value;
                // The two derived properties depend on this flag, so their change is raised too
                // for the view to refresh them.
                RaisePropertyChanged("ShowStationsList");
                RaisePropertyChanged("ShowNoStationsMessage");
                RaisePropertyChanged();
            }
        }

        public ICommand SortStations
        {
            get { return new SortStationsCommand(this); }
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
                RaisePropertyChanged("ShowStationsList");
                RaisePropertyChanged("ShowNoStationsMessage");
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Reading this advances the counter. Reads with counter values 0, 3, 6 return true, and 1,
        /// 2, 4, 5 return false, so any extra read shifts the schedule.
        /// </summary>
        public bool ShouldShowAd
        {
            get
            {
                var shouldShow = _counter%3 == 0;
                _counter++;
                return shouldShow;
            }
        }

        public FreshAwaitCommand GotoDetailsPageCommand
        {
            get
            {
                return new FreshAwaitCommand(async (o, source) =>
                {
                    // The parameter must be the ListView, or the cast throws. It stays disabled
                    // until the details page has been pushed, which blocks double taps.
                    var listView = (ListView)o;
                    listView.IsEnabled = false;
                    await CoreMethods.PushPageModel<StationPageModel>(SelectedStation);
                    source.SetResult(true);
                    listView.IsEnabled = true;
                });
            }
        }

        public ICommand GotoLocationSetupPage
        {
            get
            {
                return new FreshAwaitCommand(async (o, source) =>
                {
                    await CoreMethods.PushPageModel<EnterPositionPageModel>();
                    source.SetResult(true);
                });
            }
        }

        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            // Clears the selection each time the page appears, so the station opened before is no
            // longer selected on return.
            SelectedStation = null;
        }

        public override async void ReverseInit(object returnedData)
        {
            // Cancel on the position page returns no data, which keeps the current list.
            if (returnedData == null)
            {
                return;
            }

            // The as cast turns any other type into null, and ShowStations then uses the factory's
            // null-position provider, the same one Init uses.
            var position = returnedData as IPositionViewModel;
            await ShowStations(position);
        }

        public override async void Init(object initData)
        {
            await ShowStations();
        }

        public async Task ShowStations(IPositionViewModel position = null)
        {
            // Cleared before the location lookup, so the list is empty even when no location is
            // found.
            Stations.Clear();

            var location = await _locationProviderFactory.Create(position).DeterminePosition();
            // With no location, ShowStationsList and ShowNoStationsMessage are both false and no
            // service call is made.
            IsLocationAvailable = location != null;

            if (!IsLocationAvailable)
            {
                return;
            }

            // The returned dialog is hidden on both the success path and the error path.
            var progressDialog = _userDialogs.Loading(Strings.StationListPageModel_GetStations_WaitingMessage);
            try
            {
                var stations = await _lpgStationService.GetStationsAsync(location.Latitude, location.Longitude, 100);
                // Each service result is wrapped in a Station and added in the order returned.
                stations.Apply(s => Stations.Add(new Station(s)));

                AreStationsAvailable = Stations.Count > 0;

                progressDialog.Hide();

                // Only reached after a successful load, so the counter advances only here.
                if (ShouldShowAd)
                {
                    await _interstitialAdManager.Show();
                }
            }
            catch (Exception)
            {
                // The location is known at this point, so ShowNoStationsMessage turns true next to
                // the error message.
                AreStationsAvailable = false;
                progressDialog.Hide();
                _userDialogs.ShowError(Strings.StationListPageModel_StationsLoadingError_Message, 2000);
            }
        }
    }
}
