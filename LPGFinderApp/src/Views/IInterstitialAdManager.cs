/*
 * Shows an interstitial ad as an awaitable task, with an optional callback.
 */
using System;
using System.Threading.Tasks;

namespace LPGFinderApp.Views
{
    public interface IInterstitialAdManager
    {
        Task Show(Action onPresented = null);
    }
}
