/*
 * A position view model whose coordinates are filled in from the device geolocator in the
 * background. The constructor starts a position request with a 5000 ms timeout and returns at
 * once. Until the request completes, or if it fails or is cancelled, Latitude and Longitude stay
 * 0, and the address fields stay null.
 */
using LPGFinderApp.Models;
using LPGFinderApp.Resources;
using Plugin.Geolocator.Abstractions;

namespace LPGFinderApp.ViewModels
{
    public class PositionByGpsViewModel : IPositionViewModel
    {
        public PositionByGpsViewModel(IGeolocator geolocator)
        {
            geolocator.GetPositionAsync(5000 /* cancel after 5sec */).ContinueWith(
                t =>
                {
                    if (t.IsFaulted || t.IsCanceled)
                    {
                        return;
                    }
                    Latitude = t.Result.Latitude;
                    Longitude = t.Result.Longitude;
                });

            DisplayString = Strings.CurrentPosition;
        }

        public string Street { get; set; }
        public string Zip { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string DisplayString { get; set; }
    }
}
