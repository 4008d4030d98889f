/*
 * Plain data classes with public fields and no logic, shaped as a nested geocoding reply. A
 * GeoResponse holds a Status and a list of Placemarks. Each Placemark nests country,
 * administrative area, sub-area, locality, thoroughfare and postal code, and a Point with a
 * coordinate array.
 */
using System.Collections.Generic;


namespace LPGStationWebServiceAPI.Contracts
{
    public class AddressDetails
    {
        public int Accuracy;
        public Country Country;
    }

    public class AdministrativeArea
    {
        public string AdministrativeAreaName;
        public SubAdministrativeArea SubAdministrativeArea;
    }

    public class Country
    {
        public string CountryNameCode;
        public AdministrativeArea AdministrativeArea;
    }

    public class GeoResponse
    {
        public string name;
        public Status Status;
        public List<Placemark> Placemark;
    }

    public class Locality
    {
        public string LocalityName;
        public Thoroughfare Thoroughfare;
        public PostalCode PostalCode;
    }

    /// <summary>
    /// Not reached from GeoResponse; it is the flat result type that GetLocationAsync and
    /// GetLocation return.
    /// </summary>
    public class Location
    {
        public double Longitude;
        public double Latitude;
        public string Address;
    }

    public class Placemark
    {
        public string address;
        public AddressDetails AddressDetails;
        public Point Point;
    }

    public class Point
    {
        public double[] coordinates;
    }

    public class PostalCode
    {
        public string PostalCodeNumber;
    }

    public class Status
    {
        public string request;
        /// <summary>
        /// Kept as a string, so callers compare codes as text.
        /// </summary>
        public string code;
    }

    public class SubAdministrativeArea
    {
        public string SubAdministrativeAreaName;
        public Locality Locality;
    }

    public class Thoroughfare
    {
        public string ThoroughfareName;
    }
}
