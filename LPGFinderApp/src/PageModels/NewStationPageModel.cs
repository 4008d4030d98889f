/*
 * Form for proposing a new station. NewStation holds the Station the user is editing.
 * SubmitStation sends it to ILpgStationService.ProposeNewStation while a loading dialog is shown.
 * On success it shows a success message and pops back. On any exception it shows an error and
 * stays on the page, so the input is kept for a retry. ClearCommand replaces the station with a
 * blank one.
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

    public class NewStationPageModel : FreshMvvm.FreshBasePageModel
    {
        private readonly ILpgStationService _lpgStationService;
        private readonly IUserDialogs _userDialogs;
        private Station _station;

        public NewStationPageModel(ILpgStationService lpgStationService, IUserDialogs userDialogs)
        {
            _lpgStationService = lpgStationService;
            _userDialogs = userDialogs;
            // Starts with a blank Station so bindings have an object to write into.
            NewStation = new Station();
        }

        public ICommand SubmitNewStationCommand
        {
            get
            {
                return new FreshAwaitCommand(async (o, source) =>
                {
                    await SubmitStation();
                    source.SetResult(true);
                });
            }
        }

        public async Task SubmitStation()
        {
            _userDialogs.ShowLoading(Strings.NewStationPageModel_SubmittingNewStationLoadingMessage);

            try
            {
                await _lpgStationService.ProposeNewStation(NewStation);

                // The loading dialog is hidden on both the success path and the error path before
                // the message is shown.
                _userDialogs.HideLoading();
                _userDialogs.ShowSuccess(Strings.NewStationPageModel_SubmittedNewStationSuccessMessage, 2000);
                // The pop is inside the try, so a failure while navigating back also shows the
                // error message.
                await CoreMethods.PopPageModel();
            }
            catch (Exception)
            {
                _userDialogs.HideLoading();
                _userDialogs.ShowError(Strings.NewStationPageModel_SubmitNewStationErrorMessage, 2000);
            }
        }

        public ICommand ClearCommand
        {
            get
            {
                return new FreshAwaitCommand((o, source) =>
                {
                    // A new instance is assigned instead of clearing fields; the setter raises
                    // PropertyChanged, so bindings move to the blank station.
                    NewStation = new Station();
                    source.SetResult(true);
                });
            }
        }

        public Station NewStation
        {
            get { return _station; }
            set
            {
                if (Equals(_station, value))
                {
                    return;
                }
                _station = value;
                RaisePropertyChanged();
            }
        }
    }
}
