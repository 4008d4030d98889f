/*
 * Backs a station detail page. Init receives the Station passed by the navigating page, or creates
 * an empty one, and sets IsFavourite by matching its Id against the saved favourites. Setting
 * Station re-raises change notifications for every display flag and favourite command derived from
 * it, so bindings refresh together. Directions geocode the station's address, retry on Android
 * with a rounded street number, and pass the result to the external maps app. A price update
 * either re-submits the current price to the station service or pushes UpdateStationPageModel with
 * the same Station.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using FreshMvvm;
using LPGFinderApp.Extensions;
using LPGFinderApp.Helpers;
using LPGFinderApp.Models;
using LPGFinderApp.PageModels;
using LPGFinderApp.Resources;
using LPGStationWebServiceAPI.Contracts;
using Plugin.ExternalMaps;
using Plugin.ExternalMaps.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace LPGFinderApp.PageModels
{
    public class StationPageModel : FreshBasePageModel
    {
        #region fields

        /// <summary>
        /// Created once in the constructor and used for both the first lookup and the retry lookup
        /// in GetPosition.
        /// </summary>
        private readonly Geocoder _geocoder;
        private readonly ILpgStationService _lpgStationService;
        private readonly IUserDialogs _userDialogs;
        /// <summary>
        /// Built lazily on first read, so bindings keep the same instance; the other commands in
        /// this class are rebuilt on every read.
        /// </summary>
        private Command _getDirectionsCommand;
        private readonly IFavouriteSettings _favouriteSettings;

        #endregion

        #region constructor

        public StationPageModel(
            ILpgStationService lpgStationService,
            IUserDialogs userDialogs,
            IFavouriteSettings favouriteSettings)
        {
            _lpgStationService = lpgStationService;
            _userDialogs = userDialogs;
            _favouriteSettings = favouriteSettings;
            _geocoder = new Geocoder();
        }

        #endregion

        #region commands

        public Command GetDirectionsCommand
        {
            get
            {
                return _getDirectionsCommand ?? (_getDirectionsCommand = new Command(async () => await ExecuteGetDirectionsCommand()));
            }
        }

        #endregion

        #region Display codes

        public bool HasEmailAddress
        {
            get
            {
                // The null-conditional access makes the flag false while Station is null, as well
                // as for empty or whitespace-only values.
                return !string.IsNullOrWhiteSpace(Station?.Email);
            }
        }

        public bool HasPhoneNumber
        {
            get
            {
                return !string.IsNullOrWhiteSpace(Station?.PhoneNumber);
            }
        }

        public bool HasAddress
        {
            get
            {
                // Also gates geocoding in GetPosition, where no lookup is made without an address.
                return !string.IsNullOrWhiteSpace(Station?.AddressString);
            }
        }

        public string LastPriceUpdateDisplayString
        {
            get 
            {
                // With a null Station the interpolation inserts an empty value, so the label and
                // ": " still appear inside the parentheses.
                return $"({Strings.StationPageModel_LastPriceUpdateLabel}: {Station?.DisplayLastUpdate})";
            }
        }

        public bool HasPrice
        {
            get
            {
                if (Station == null)
                {
                    return false;
                }

                // A zero or negative price counts as no price.
                return Station.Price > 0;
            }
        }

        #endregion

        #region properties

        private Station _station;
        public Station Station
        {
            get
            {
                return _station;
            }
            set
            {
                // object.Equals returns early for the same reference, or for an equal value if
                // Station overrides Equals, so re-assigning raises no notifications.
                if (Equals(_station, value))
                {
                    return;
                }

                _station = value;
                RaisePropertyChanged(nameof(HasEmailAddress));
                RaisePropertyChanged(nameof(HasPhoneNumber));
                RaisePropertyChanged(nameof(HasAddress));
                RaisePropertyChanged(nameof(LastPriceUpdateDisplayString));
                RaisePropertyChanged(nameof(HasPrice));
                // The favourite commands are rebuilt on each read, so raising their names makes
                // bindings fetch new instances that act on the new Station.
                RaisePropertyChanged(nameof(AddToFavouritesCommand));
                RaisePropertyChanged(nameof(RemoveFromFavouritesCommand));
                RaisePropertyChanged(nameof(Station));
            }
        }


        public Command UpdatePriceCommand
        {
            get
            {
                return new Command(async() =>
                {
                    var confirmConfig = new ConfirmConfig()
                    {
                        Message = Strings.StationPageModel_IsPriceStillUpToDate,
                        OkText = Strings.StationPageModel_IsPriceStillUpToDate_Button_Yes,
                        CancelText = Strings.StationPageModel_IsPriceStillUpToDate_Button_No
                    };
                    // Yes means the shown price is still valid; no sends the user to the update
                    // page to enter a different one.
                    var priceUpToDate = await _userDialogs.ConfirmAsync(confirmConfig);

                    if (priceUpToDate)
                    {
                        var progressDialog = _userDialogs.Loading(Strings.UpdateStationPageModel_SendingPriceUpdate_Message);

                        progressDialog.Show();

                        try
                        {
                            // Sends the Station unchanged, re-submitting its existing price.
                            await _lpgStationService.UpdateStationPriceAsync(Station);

                            // Hide is called in both the success path and the catch, so the
                            // loading overlay is closed before either toast appears.
                            progressDialog.Hide();

                            // 3000 is the toast duration in milliseconds.
                            _userDialogs.ShowSuccess(Strings.StationPageModel_UpdateSucceededDialog_Message, 3000);
                        }
                        catch (Exception)
                        {
                            progressDialog.Hide();

                            // Any exception from the service call is absorbed here and reported
                            // only through this error toast.
                            _userDialogs.ShowError(Strings.UpdateStationPageModel_UpdateError_Message, 3000);
                        }
                    }
                    else
                    {
                        // The same Station object is passed as init data, and
                        // UpdateStationPageModel.Init casts it back.
                        await CoreMethods.PushPageModel<UpdateStationPageModel>(Station);
                    }
                });
            }
        }

        public Command GotoUpdatePageCommand
        {
            get
            {
                return new Command(async() =>
                {
                    await CoreMethods.PushPageModel<UpdateStationPageModel>(Station);
                });
            }
        }

        #endregion

        private async Task ExecuteGetDirectionsCommand()
        {
            Position position;
            try
            {
                // Any exception from geocoding ends the command with an error toast before the
                // maps app is opened.
                position = await GetPosition();
            }
            catch (Exception)
            {
                _userDialogs.ShowError(Strings.StationPageModel_GetDirectionsError_Message, 3000);
                return;
            }

            // The Pin only groups the label and position, which are passed straight to NavigateTo.
            var targetPin = new Pin()
            {
                Label = Station.Name,
                Position = position
            };

            // Opens the device's external maps app with driving directions to the resolved
            // coordinates.
            await CrossExternalMaps.Current.NavigateTo(
                targetPin.Label,
                targetPin.Position.Latitude,
                targetPin.Position.Longitude,
                NavigationType.Driving);
        }

        private async Task<Position> GetPosition()
        {
            if (!HasAddress)
            {
                // Without an address, the origin (0, 0) is returned and no lookup is made.
                return new Position(0D, 0D);
            }

            var positions = await _geocoder.GetPositionsForAddressAsync(Station.AddressString);

            // Position is a struct, so an empty result list yields the default (0, 0) rather than
            // null; the check below treats that pair as "not found".
            var position = positions.FirstOrDefault();

            // The retry runs only on Android and only when the address starts with a digit. For
            // example, if "123 Main St" is not found, it is retried with its leading number passed
            // through GetAddressWithRoundedStreetNumber.
            if (position.Latitude == 0 && position.Longitude == 0 && AddressBeginsWithNumber(Station.AddressString) && Device.OS == TargetPlatform.Android)
            {
                var rounded = GetAddressWithRoundedStreetNumber(Station.AddressString);

                var roundedAddressPositions = await _geocoder.GetPositionsForAddressAsync(rounded);
                
                // If the retry also finds nothing, this is again (0, 0).
                position = roundedAddressPositions.FirstOrDefault();
            }

            return position;
        }

        private static bool AddressBeginsWithNumber(string address)
        {
            if (string.IsNullOrWhiteSpace(address))
            {
                return false;
            }

            // Only the first character is checked, so " 12 Main" with a leading space gives false.
            // Whitespace-only input was rejected above, so the array is never empty here.
            return char.IsDigit(address.ToCharArray().First());
        }

        /// <summary>
        /// Returns the index of the last digit in the leading run of digits; for example, "123 Main
        /// St" gives 2. "5 Main" and "Main 5" both give 0, so callers cannot tell a single leading
        /// digit from none.
        /// </summary>
        private static int GetEndingIndexOfNumericPortionOfAddress(string address)
        {
            var index = 0;
                
            for (var i = 0; i < address.Length; i++)
            {
                if (!char.IsDigit(address[i]))
                {
                    break;
                }

                // index trails i and stops at the last digit before the first non-digit.
                index = i;
            }

            return index;
        }

        private static string GetAddressWithRoundedStreetNumber(string address)
        {
            var index = GetEndingIndexOfNumericPortionOfAddress(address);

            // Index 0 covers both a missing number and a one-digit number, and in both cases the
            // address comes back unchanged.
            if (index == 0) 
            {
                return address;
            }

            // index + 1 is the length of the digit run, for example 3 for "123".
            var number = address.Substring(0, index + 1);

            int streetNumber;
            // The parse result is ignored; a failed parse leaves streetNumber at 0, which the next
            // check catches.
            Int32.TryParse(number, out streetNumber);

            // Also catches an all-zero number such as "00".
            if (streetNumber == 0)
            {
                return address;
            }

            var rounded = streetNumber.RoundToLowestHundreds();

            // Replace swaps every occurrence of the number's text, not just the leading one; in
            // "12 Rd 12" both are replaced.
            return address.Replace(streetNumber.ToString(), rounded.ToString());
        }

        public override void Init(object initData)
        {
            if (initData != null)
            {
                Station = (Station)initData;

                // IsFavourite is set after Station so that Station.Id is available for the match
                // against the stored list.
                IsFavourite = _favouriteSettings.LoadFavouriteStations().Any(s => s.Id == Station.Id);
            }
            else
            {
                // IsFavourite is left unchanged in this branch.
                Station = new Station();
            }
        }

        public ICommand AddToFavouritesCommand
        {
            get
            {
                return new Command(o =>
                {
                    // Persists the station, then sets IsFavourite directly without re-reading the
                    // stored list.
                    _favouriteSettings.Save(Station);

                    IsFavourite = true;
                });
            }
        }

        public ICommand RemoveFromFavouritesCommand
        {
            get
            {
                return new Command(o =>
                {
                    // Mirrors the add command: the station is removed from storage and the flag is
                    // cleared without reloading the list.
                    _favouriteSettings.Remove(Station);

                    IsFavourite = false;
                });
            }
        }

        private bool _isFavourite;

        public bool IsFavourite
        {
            get
            {
                return _isFavourite;
            }
            set
            {
                // Assigning the same value returns early, so no change notification is raised.
                if (_isFavourite == value)
                {
                    return;
                }

                _isFavourite = value;

                RaisePropertyChanged(nameof(IsFavourite));
            }
        }
    }
}
