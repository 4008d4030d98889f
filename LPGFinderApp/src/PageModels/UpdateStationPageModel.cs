/*
 * Lets the user enter a new price for a station received as init data. Init shows the current
 * price as text. The update command parses NewPrice, sends a new Station built from the shown one
 * with that price, and pops back to the previous page on success. Any failure, including
 * unparsable input, hides the loading dialog, shows an error toast and leaves the page open.
 */
using System;
using Acr.UserDialogs;
using FreshMvvm;
using LPGFinderApp.Models;
using LPGFinderApp.PageModels;
using LPGFinderApp.Resources;
using LPGStationWebServiceAPI.Contracts;
using Xamarin.Forms;

namespace LPGFinderApp.PageModels
{
    public class UpdateStationPageModel : FreshBasePageModel
    {
        private readonly ILpgStationService _stationService;
        private readonly IUserDialogs _userDialogs;

        public UpdateStationPageModel(
            ILpgStationService stationService,
            IUserDialogs userDialogs)
        {
            _stationService = stationService;
            _userDialogs = userDialogs;
        }

        public Command CancelCommand
        {
            get
            {
                return new Command(async() =>
                {
                    // Pops non-modally, matching the default non-modal push from StationPageModel.
                    await CoreMethods.PopPageModel(modal: false);
                });
            }
        }

        public Command UpdatePriceCommand
        {
            get
            {
                return new Command(async() =>
                {
                    var progressDialog = _userDialogs.Loading(Strings.UpdateStationPageModel_SendingPriceUpdate_Message);
                    progressDialog.Show();

                    try
                    {
                        // The parsed price is set on this new instance rather than on the bound
                        // Station.
                        var station = new Station(Station);
                        // double.Parse uses the current culture and throws on null, empty or
                        // non-numeric text, so "1,2" may parse in one locale and fail in another.
                        // The catch below turns that failure into the error toast.
                        station.Price = double.Parse(NewPrice);

                        await _stationService.UpdateStationPriceAsync(station);

                        progressDialog.Hide();

                        _userDialogs.ShowSuccess(Strings.UpdateStationPageModel_UpdateSucceededMessage_Message, 3000);
                        // The page closes only after a successful send; on error it stays open so
                        // the input can be corrected.
                        await CoreMethods.PopPageModel(modal: false);
                    }
                    catch (Exception)
                    {
                        progressDialog.Hide();

                        _userDialogs.ShowError(Strings.UpdateStationPageModel_UpdateError_Message, 3000);
                    }
                });
            }
        }

        public override void Init(object initData)
        {
            base.Init(initData);

            // initData must be a non-null Station. The cast throws for any other type, and a null
            // leaves Station null, so reading Price on the next line throws.
            Station = (Station)initData;
            // Formatted with the current culture, so the decimal separator depends on the device
            // locale.
            CurrentPrice = $"{Station.Price}";
        }

        private Station _station;
        public Station Station
        {
            get 
            {
                return _station;
            }
            set
            {
                if (Equals(_station, value)) 
                {
                    return;
                }
                _station = value;
                RaisePropertyChanged(nameof(Station));
            }
        }

        private string _currentPrice;
        public string CurrentPrice
        {
            get
            {
                return _currentPrice;
            }
            set
            {
                // The ordinal comparison means a notification is raised only when the text
                // actually changes.
                if (string.Equals(_currentPrice, value, StringComparison.Ordinal))
                {
                    return;
                }
                _currentPrice = value;
                RaisePropertyChanged(nameof(CurrentPrice));
            }
        }

        private string _newPrice;
        public string NewPrice
        {
            get
            {
                return _newPrice;
            }
            set
            {
                // Same rule as CurrentPrice; the text is parsed only when UpdatePriceCommand runs,
                // not on every edit.
                if (string.Equals(_newPrice, value, StringComparison.Ordinal))
                {
                    return;
                }
                _newPrice = value;
                RaisePropertyChanged(nameof(NewPrice));
            }
        }
    }
}
