/*
 * Lets the user choose where station searches start from. The Positions list always holds the GPS
 * entry first, followed by the addresses loaded from IPositionSettings. The constructor builds the
 * GPS view model once and fills the list. ReverseInit takes a position returned from
 * SearchPositionPageModel, saves it and rebuilds the list. OkCommand pops back and hands
 * SelectedPosition to the previous page model, while CancelCommand pops back with no data.
 */
namespace LPGFinderApp.PageModels
{
    using System;
    using System.Collections.ObjectModel;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Helpers;
    using Models;
    using Plugin.Geolocator.Abstractions;
    using Settings;
    using ViewModels;

    public class EnterPositionPageModel : FreshMvvm.FreshBasePageModel
    {
        private readonly IPositionSettings _positionSettings;
        /// <summary>
        /// Created once and re-added on every rebuild, so the GPS entry keeps the same instance
        /// across refreshes.
        /// </summary>
        private readonly PositionByGpsViewModel _gpsViewModel;
        private ObservableCollection<IPositionViewModel> _positions;
        private IPositionViewModel _selectedPosition;

        public EnterPositionPageModel(IGeolocator geolocator, IPositionSettings positionSettings)
        {
            _positionSettings = positionSettings;

            // Must exist before PopulatePositions runs, because that method clears this collection
            // and adds to it.
            Positions = new ObservableCollection<IPositionViewModel>();
            _gpsViewModel = new PositionByGpsViewModel(geolocator);

            PopulatePositions();
        }

        public ObservableCollection<IPositionViewModel> Positions
        {
            get { return _positions; }
            set
            {
                if (Equals(_positions, value))
                {
                    return;
                }
                _positions = value;
                RaisePropertyChanged();
            }
        }


        public bool UseGps
        {
            get { return _positionSettings.UseGps; }
            set
            {
                if (UseGps == value)
                {
                    return;
                }
                _positionSettings.UseGps = value;
                RaisePropertyChanged();
            }
        }

        public IPositionViewModel SelectedPosition
        {
            get { return _selectedPosition; }
            set
            {
                if (Equals(_selectedPosition, value))
                {
                    return;
                }
                // Selecting the GPS entry turns GPS mode on in settings; any other entry, or null,
                // turns it off.
                _positionSettings.UseGps = value is PositionByGpsViewModel;
                _selectedPosition = value;
                RaisePropertyChanged();
            }
        }

        public bool IsLocationAvailable
        {
            get { return _positionSettings.IsLocationAvailable; }
            set
            {
                if (IsLocationAvailable == value)
                {
                    return;
                }
                _positionSettings.IsLocationAvailable = value;
                RaisePropertyChanged();
            }
        }

        public override void ReverseInit(object returnedData)
        {
            // Only IPosition data is handled; null or any other type leaves the settings and the
            // list unchanged.
            var position = returnedData as IPosition;
            if (position == null)
            {
                return;
            }

            _positionSettings.SavePosition(position);

            // The list is rebuilt so the new position shows up in it, and the first loaded
            // position becomes the selection.
            PopulatePositions();
        }

        void PopulatePositions()
        {
            // Clears and refills the same collection instance, so bindings to Positions stay
            // attached without a property change.
            Positions.Clear();
            Positions.Add(_gpsViewModel);

            // The first loaded address is selected, which also turns GPS mode off through the
            // SelectedPosition setter. If no address is stored, SelectedPosition keeps its
            // previous value.
            var isFirst = true;
            foreach (var position in _positionSettings.LoadPositions())
            {
                var addressViewModel = new PositionByAddressViewModel(position);
                if (isFirst)
                {
                    SelectedPosition = addressViewModel;
                    isFirst = false;
                }
                Positions.Add(addressViewModel);
            }
        }

        public ICommand SearchAddressCommand
        {
            get
            {
                // Each read of the property builds a new command; source is completed only after
                // the pushed page model is on screen.
                return new FreshAwaitCommand(async (o, source) =>
                {
                    await CoreMethods.PushPageModel<SearchPositionPageModel>();
                    source.SetResult(true);
                });
            }
        }

        public FreshAwaitCommand OkCommand
        {
            get
            {
                return new FreshAwaitCommand(async (o, source) =>
                {
                    await GoBack();
                    source.SetResult(true);
                });
            }
        }

        public Task GoBack()
        {
            // The selected position becomes the returned data for the previous page model;
            // StationListPageModel reads it as an IPositionViewModel, and a null selection makes
            // it skip reloading.
            return CoreMethods.PopPageModel(SelectedPosition);
        }

        public FreshAwaitCommand CancelCommand
        {
            get
            {
                return new FreshAwaitCommand(async (o, source) =>
                {
                    // Pops with no data, so StationListPageModel.ReverseInit returns early and
                    // keeps its current list.
                    await CoreMethods.PopPageModel();
                    source.SetResult(true);
                });
            }
        }
    }
}
