// Stand-in for the Xam.Plugin.Geolocator package (the device's GPS): the position is read from
// LPG_GPS ("lat,lon", invariant culture); unset, there is no fix and the request is cancelled, as a
// GPS without a fix times out.
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

namespace Plugin.Geolocator.Abstractions
{
    public interface IGeolocator
    {
        Task<Position> GetPositionAsync(int timeoutMilliseconds);
    }

    public class Position
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}

namespace Plugin.Geolocator
{
    using Plugin.Geolocator.Abstractions;

    public class CrossGeolocator : IGeolocator
    {
        public static IGeolocator Current { get; } = new CrossGeolocator();

        public Task<Position> GetPositionAsync(int timeoutMilliseconds)
        {
            var fix = Environment.GetEnvironmentVariable("LPG_GPS");
            if (string.IsNullOrWhiteSpace(fix))
            {
                return Task.FromCanceled<Position>(new CancellationToken(true));
            }
            var parts = fix.Split(',');
            return Task.FromResult(new Position
            {
                Latitude = double.Parse(parts[0], CultureInfo.InvariantCulture),
                Longitude = double.Parse(parts[1], CultureInfo.InvariantCulture)
            });
        }
    }
}
