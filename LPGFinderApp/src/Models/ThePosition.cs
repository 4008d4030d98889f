/*
 * Mutable data holder implementing IPosition that carries coordinates plus street, zip, city and
 * country, and shows DisplayString in the debugger.
 */
using System.Diagnostics;
using LPGStationWebServiceAPI.Contracts;

namespace LPGFinderApp.Models
{
    [DebuggerDisplay("{DisplayString}")]
    public class ThePosition : IPosition
    {
        public string DisplayString { get; set; }
        public double Longitude { get; set; }
        public double Latitude { get; set; }
        public string Street { get; set; }
        public string Zip { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
    }
}
