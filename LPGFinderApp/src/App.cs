/*
 * Sets up the app's dependency container and its first page. The constructor chooses the station
 * service implementation by the _isTestVersion flag and registers dialogs, the geolocator,
 * settings and helper services in FreshIOC. Only then does it resolve MainMenuPageModel and wrap
 * it in a navigation container as MainPage. Registration has to come first, because the page
 * model's dependencies are taken from the container.
 */
using Acr.UserDialogs;
using FreshMvvm;
using LPGFinderApp.Helpers;
using LPGFinderApp.PageModels;
using LPGFinderApp.Settings;
using LPGFinderApp.Views;
using LPGStationWebServiceAPI.Contracts;
using Plugin.Geolocator.Abstractions;
using Plugin.Settings;
using Xamarin.Forms;
using CrossGeolocator = Plugin.Geolocator.CrossGeolocator;
using IPositionSettings = LPGFinderApp.Settings.IPositionSettings;
using PositionSettings = LPGFinderApp.Settings.PositionSettings;
using ISettings = Plugin.Settings.Abstractions.ISettings;

namespace LPGFinderApp
{
    public class App : Application
	{
	    /// <summary>
	    /// When true, the constructor registers the delayed, fixed-data station service and the
	    /// alert-based ad manager in place of the web-service fetcher.
	    /// </summary>
	    private bool _isTestVersion = false;

        public App()
		{
            if (_isTestVersion)
            {
                FreshIOC.Container.Register<ILpgStationService, DummyLpgStationService>();
                FreshIOC.Container.Register<IInterstitialAdManager, DummyInterstitialAdManager>();
            }
            else
            {
                FreshIOC.Container.Register<ILpgStationService, CaldaLix.LPGStationWebServiceAPI.DataFetcher>();
            }

            // The plugin instances are registered as objects, so the container hands out those
            // same instances.
            FreshIOC.Container.Register<IUserDialogs>(UserDialogs.Instance);
            FreshIOC.Container.Register<IGeolocator>(CrossGeolocator.Current);
            // Marked as a singleton, so every consumer of IPositionSettings shares one instance.
            FreshIOC.Container.Register<IPositionSettings, PositionSettings>().AsSingleton();
            FreshIOC.Container.Register<ISettings>(CrossSettings.Current);
            FreshIOC.Container.Register<ILocationProviderFactory, LocationProviderFactory>();
            FreshIOC.Container.Register<IFavouriteSettings, FavouriteSettings>();
            FreshIOC.Container.Register<ITimeConverter, UtcConverter>();

            // Resolving after all registrations lets the container supply the page model's
            // constructor arguments.
            var page = FreshPageModelResolver.ResolvePageModel<MainMenuPageModel>();
            MainPage = new FreshNavigationContainer(page);
		}

		protected override void OnStart()
		{
			// Handle when your app starts
		}

		protected override void OnSleep()
		{
			// Handle when your app sleeps
		}

		protected override void OnResume()
		{
			// Handle when your app resumes
		}
	}
}
