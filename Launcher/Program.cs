using System;
using FreshMvvm;
using LPGFinderApp.Views;
using Stubs;

namespace LPGFinderApp.Launcher
{
    /// <summary>
    /// Starts the app on the console platform, as the phone project starts it on the device.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            Start().Run(Console.In);
        }

        public static ConsolePlatform Start()
        {
            var platform = ConsolePlatform.Init();
            var app = new App();
            // App registers an ad manager only in its test mode; ads are not shown here.
            FreshIOC.Container.Register<IInterstitialAdManager, DummyInterstitialAdManager>();
            platform.LoadApplication(app);
            return platform;
        }
    }
}
