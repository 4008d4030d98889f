/*
 * Implements IInterstitialAdManager by showing an info alert through the injected dialog service.
 * The returned task completes when the user dismisses the alert.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using LPGFinderApp.Views;

namespace LPGFinderApp
{
    public class DummyInterstitialAdManager : IInterstitialAdManager
    {
        private readonly IUserDialogs _userDialogs;

        public DummyInterstitialAdManager(IUserDialogs userDialogs)
        {
            _userDialogs = userDialogs;
        }

        public Task Show(Action onPresented = null)
        {
            return _userDialogs.AlertAsync("Ad would be shown now", "Info");
        }
    }
}
