using System;
using System.Linq;
using FreshMvvm;
using LPGFinderApp.Helpers;
using LPGStationWebServiceAPI.Contracts;

namespace LPGFinderApp.Models
{
    /// <summary>
    /// The app's station: a copy of a web service station that the pages can edit.
    /// </summary>
    public class Station : IStation
    {
        public Station()
        {
        }

        public Station(IStation station)
        {
            Id = station.Id;
            Name = station.Name;
            Longitude = station.Longitude;
            Latitude = station.Latitude;
            Street = station.Street;
            PostalCode = station.PostalCode;
            City = station.City;
            PhoneNumber = station.PhoneNumber;
            Comment = station.Comment;
            Distance = station.Distance;
            DistanceUnit = station.DistanceUnit;
            Price = station.Price;
            Currency = station.Currency;
            LastPriceUpdate = station.LastPriceUpdate;
        }

        public string Id { get; set; }
        public string Name { get; set; }
        public double Longitude { get; set; }
        public double Latitude { get; set; }
        public string Street { get; set; }
        public string PostalCode { get; set; }
        public string City { get; set; }
        public string PhoneNumber { get; set; }
        public string Email { get; set; }
        public string Comment { get; set; }
        public double Distance { get; set; }
        public string DistanceUnit { get; set; }
        public double Price { get; set; }
        public string Currency { get; set; }
        public DateTime LastPriceUpdate { get; set; }

        /// <summary>
        /// Street, postal code and city, e.g. "Main Street 1, 12345 City"; empty parts are left out.
        /// </summary>
        public string AddressString
        {
            get { return JoinParts(", ", Street, JoinParts(" ", PostalCode, City)); }
        }

        /// <summary>
        /// The last price update in local time; empty when there is none.
        /// </summary>
        public string DisplayLastUpdate
        {
            get
            {
                return LastPriceUpdate == default(DateTime)
                    ? string.Empty
                    : FreshIOC.Container.Resolve<ITimeConverter>().ToLocalTime(LastPriceUpdate).ToString("g");
            }
        }

        private static string JoinParts(string separator, params string[] parts)
        {
            return string.Join(separator, parts.Where(part => !string.IsNullOrWhiteSpace(part)));
        }
    }
}
