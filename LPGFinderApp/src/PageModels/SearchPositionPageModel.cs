/*
 * Four address properties feed the service's GetLocationAsync. LoadPosition shows a loading
 * dialog, asks the user to confirm any match and pops back with a ThePosition built from the
 * fields and the geocoded result. Exceptions from the lookup, the confirmation or the pop are
 * stored, and a message is shown only after the finally block has hidden the loading dialog. The
 * constructor and ClearFieldsCommand both go through ClearFields, so a new page starts in the same
 * state as a cleared one.
 */
namespace LPGFinderApp.PageModels
{
    using System;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Acr.UserDialogs;
    using Helpers;
    using LPGStationWebServiceAPI.Contracts;
    using Models;
    using Resources;

    /// <summary>
    /// Geocodes an entered address, asks the user to confirm it, and returns the confirmed position
    /// to the page that pushed this one.
    /// </summary>
    public class SearchPositionPageModel : FreshMvvm.FreshBasePageModel
    {
        /// <summary>
        /// The station service, used here only for geocoding an address.
        /// </summary>
        private readonly ILpgStationService _locationService;
        private readonly IUserDialogs _dialogService;
        private string _street;
        private string _zip;
        private string _city;
        private string _country;

        public SearchPositionPageModel(ILpgStationService locationService, IUserDialogs dialogService)
        {
           _locationService = locationService;
           _dialogService = dialogService;
           // Runs through the property setters, so the fields start as empty strings plus the
           // default country and never as null.
           ClearFields();
        }
        
        public async Task LoadPosition()
        {
            // The finally block hides this on every exit, including the early return for no match
            // and any exception.
            _dialogService.ShowLoading();

            // The exception is kept rather than reported inside a catch, so its message appears
            // only after the finally block has hidden the loading dialog.
            Exception exception = null;
            try
            {
                var location = await _locationService.GetLocationAsync(Street, Zip, City, Country);
                // A null result means no match; the fields are kept so the user can edit and
                // retry.
                if (location == null)
                {
                    _dialogService.HideLoading();
                    _dialogService.ShowError(Strings.EnterPositionPageModel_NoLocationFound, 3000);
                    return;
                }

                // Hidden before the confirmation so the question is not covered by the loading
                // dialog.
                _dialogService.HideLoading();
                var answer = await _dialogService.ConfirmAsync(new ConfirmConfig
                {
                    Message = Strings.GetPositionViewModel_LocationService_IsRightLocationQuestion_Message + Environment.NewLine + location.Address,
                    OkText = Strings.EnterPositionPageModel_IsPositionRightYes_ButtonText,
                    CancelText = Strings.EnterPositionPageModel_IsPositionRightNo_ButtonText
                });
                // Declining the confirmation keeps the page open with the current fields.
                if (answer)
                {
                    // The entered fields are kept next to the geocoded coordinates and the
                    // service's address text.
                    var thePosition = new ThePosition
                    {
                        Street = Street,
                        Country = Country,
                        City = City,
                        Zip = Zip,
                        Latitude = location.Latitude,
                        Longitude = location.Longitude,
                        DisplayString = location.Address
                    };

                    // FreshMvvm hands this object to the ReverseInit of the page model that pushed
                    // this page.
                    await CoreMethods.PopPageModel(thePosition);
                }
            }
            catch (System.Net.WebException e)
            {
                exception = e;
            }
            catch (Exception e)
            {
                exception = e;
            }
            finally
            {
                _dialogService.HideLoading();
            }

            // A WebException gets the location-service error text and any other exception gets the
            // unexpected-error text; both show for 3000 ms.
            if (exception != null)
            {
                if (exception is System.Net.WebException)
                {
                    _dialogService.ShowError(Strings.GetPositionViewModel_GetLocationError_Message, 3000);
                }
                else
                {
                    _dialogService.ShowError(Strings.EnterPositionPageModel_UnexpectedErrorDuringGetLocation_Message, 3000);
                }
            }
        }

        public ICommand SearchPositionCommand
        {
            get
            {
                // The command's task completes only after LoadPosition returns, so it covers the
                // lookup, the confirmation and the pop back.
                return new FreshAwaitCommand(async (o, tcs) =>
                {
                    await LoadPosition();
                    tcs.SetResult(true);
                });
            }
        }
        
        /// <summary>
        /// Public, so it is shared by the constructor and ClearFieldsCommand.
        /// </summary>
        public void ClearFields()
        {
            Street = string.Empty;
            Zip = string.Empty;
            City = string.Empty;
            // Country resets to a localised default rather than empty, so a search works without
            // typing it.
            Country = Strings.EnterPositionPageModel_DefaultCountry;
        }
        
        public ICommand ClearFieldsCommand
        {
            get
            {
                return new FreshAwaitCommand((o, tcs) =>
                {
                    ClearFields();
                    tcs.SetResult(true);
                });
            }
        }

        public string Street
        {
            get { return _street; }
            set
            {
                // An ordinal comparison where two nulls count as equal; an unchanged value raises
                // no change notification.
                if (string.Equals(_street, value))
                {
                    return;
                }
                _street = value;
                RaisePropertyChanged();
            }
        }

        public string Zip
        {
            get { return _zip; }
            set
            {
                if (string.Equals(_zip, value))
                {
                    return;
                }
                _zip = value;
                RaisePropertyChanged();
            }
        }

        public string City
        {
            get { return _city; }
            set
            {
                if (string.Equals(_city, value))
                {
                    return;
                }
                _city = value;
                RaisePropertyChanged();
            }
        }

        public string Country
        {
            get { return _country; }
            set
            {
                if (string.Equals(_country, value))
                {
                    return;
                }
                _country = value;
                RaisePropertyChanged();
            }
        }
    }
}
