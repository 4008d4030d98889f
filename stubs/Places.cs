// Stand-in data of the geocoding services that cannot be reached here (the maps geocoder and the
// station web service's getCoords.php): the places of places.txt, one rule for both.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Stubs
{
    public class Place
    {
        public string Street, Zip, City, Country;
        public double Latitude, Longitude;

        public string Address => string.Join(", ", new[] { Street, $"{Zip} {City}".Trim(), Country }.Where(part => part.Length > 0));
    }

    public static class Places
    {
        /// <summary>
        /// A line (street;zip;city;country;latitude;longitude) matches when the address holds each
        /// of its non-empty street, zip and city, ignoring case; lines with more of them come first.
        /// </summary>
        public static IEnumerable<Place> Find(string address)
        {
            return File.ReadLines(Path.Combine(AppContext.BaseDirectory, "places.txt"))
                .Where(line => !line.StartsWith("#"))
                .Select(line => line.Split(';'))
                .Select(fields => new { fields, parts = fields.Take(3).Where(part => part.Length > 0).ToArray() })
                .Where(line => line.parts.All(part => address.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0))
                .OrderByDescending(line => line.parts.Length)
                .Select(line => new Place
                {
                    Street = line.fields[0],
                    Zip = line.fields[1],
                    City = line.fields[2],
                    Country = line.fields[3],
                    Latitude = double.Parse(line.fields[4], CultureInfo.InvariantCulture),
                    Longitude = double.Parse(line.fields[5], CultureInfo.InvariantCulture)
                })
                .ToList();
        }
    }
}
