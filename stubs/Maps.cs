// Stand-in for the Xamarin.Forms.Maps package, which no registry here serves; its Geocoder is a
// service, so addresses are looked up in places.txt (see Places).
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Stubs;

namespace Xamarin.Forms.Maps
{
    public struct Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }
    }

    public class Pin
    {
        public string Label { get; set; }
        public Position Position { get; set; }
    }

    public class Geocoder
    {
        public Task<IEnumerable<Position>> GetPositionsForAddressAsync(string address)
        {
            return Task.FromResult(Places.Find(address).Select(place => new Position(place.Latitude, place.Longitude)));
        }
    }
}
