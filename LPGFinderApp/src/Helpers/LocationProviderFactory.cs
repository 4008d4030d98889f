using System;
using System.Linq;
using System.Threading.Tasks;
using LPGFinderApp.Models;
using LPGFinderApp.Settings;
using LPGFinderApp.ViewModels;
using Plugin.Geolocator.Abstractions;

namespace LPGFinderApp.Helpers
{
    /// <summary>
    /// An address position gives its own coordinates and the GPS entry a fresh GPS fix; with no
    /// position, GPS is used while the settings say so, else the newest saved address.
    /// </summary>
    public class LocationProviderFactory : ILocationProviderFactory
    {
        private readonly IGeolocator _geolocator;
        private readonly IPositionSettings _positionSettings;

        public LocationProviderFactory(IGeolocator geolocator, IPositionSettings positionSettings)
        {
            _geolocator = geolocator;
            _positionSettings = positionSettings;
        }

        public LocationProvider Create(IPositionViewModel position)
        {
            if (position is PositionByGpsViewModel || position == null && _positionSettings.UseGps)
            {
                return new LocationProvider(GetGpsPosition);
            }
            var chosen = position ?? _positionSettings.LoadPositions().FirstOrDefault();
            return new LocationProvider(() => Task.FromResult(chosen));
        }

        /// <summary>
        /// Without a fix there is no position.
        /// </summary>
        private async Task<IPosition> GetGpsPosition()
        {
            try
            {
                var position = await _geolocator.GetPositionAsync(5000);
                return new ThePosition { Latitude = position.Latitude, Longitude = position.Longitude };
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    public class LocationProvider
    {
        private readonly Func<Task<IPosition>> _determinePosition;

        public LocationProvider(Func<Task<IPosition>> determinePosition)
        {
            _determinePosition = determinePosition;
        }

        /// <summary>
        /// The position, or null when none is to be had.
        /// </summary>
        public Task<IPosition> DeterminePosition()
        {
            return _determinePosition();
        }
    }
}
