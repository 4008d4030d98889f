using System;

namespace LPGStationWebServiceAPI.Contracts
{
    public interface IStation
    {
        string Id { get; }
        string Name { get; }
        double Longitude { get; }
        double Latitude { get; }
        string Street { get; }
        string PostalCode { get; }
        string City { get; }

        string PhoneNumber { get; }
        string Comment { get; }

        // <summary> The Distance between the User and the Station </summary>
        double Distance { get; }

        // <summary> The DistanceUnit: m / km </summary>
        string DistanceUnit { get; }

        /// <summary>
        /// Read this value together with Currency.
        /// </summary>
        double Price { get; }
        string Currency { get; }

        // <summary> The Date of the last update of the price </summary>
        DateTime LastPriceUpdate { get; }
    }
}
