// Stand-in for the Xam.Plugin.ExternalMaps package (it opens another program, the maps app): the
// target is written to standard output.
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace Plugin.ExternalMaps.Abstractions
{
    public enum NavigationType
    {
        Driving
    }
}

namespace Plugin.ExternalMaps
{
    using Plugin.ExternalMaps.Abstractions;

    public class CrossExternalMaps
    {
        public static CrossExternalMaps Current { get; } = new CrossExternalMaps();

        public Task<bool> NavigateTo(string name, double latitude, double longitude, NavigationType navigationType)
        {
            Console.WriteLine($"(maps) {navigationType} to {name} at {latitude.ToString(CultureInfo.InvariantCulture)}, {longitude.ToString(CultureInfo.InvariantCulture)}");
            return Task.FromResult(true);
        }
    }
}
