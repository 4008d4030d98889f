/*
 * A location: latitude, longitude, address parts and a text to display it.
 */
namespace LPGFinderApp.Models
{
    public interface IPosition
    {
        string DisplayString { get; }
        double Longitude { get; }
        double Latitude { get; }
        string Street { get; }
        string Zip { get; }
        string City { get; }
        string Country { get; }
    }
}
