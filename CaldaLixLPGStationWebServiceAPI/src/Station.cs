/*
 * Holds one station as read from the service's JSON. The DataContract attributes map short JSON
 * keys such as "p" and "lpu" to readable properties, and only properties marked DataMember are
 * filled during deserialization.
 */
using System;
using System.Runtime.Serialization;
using LPGStationWebServiceAPI.Contracts;

namespace CaldaLix.LPGStationWebServiceAPI
{
  [DataContract]
  public class Station : IStation
  {
    #region Properties

    [DataMember(Name = "id")]
    public string Id { get; internal set; }

    [DataMember(Name = "name")]
    public string Name { get; internal set; }

    [DataMember(Name = "lng")]
    public double Longitude { get; internal set; }

    [DataMember(Name = "lat")]
    public double Latitude { get; internal set; }

    [DataMember(Name = "street")]
    public string Street { get; internal set; }

    /// <summary>
    /// This property has no DataMember, so deserialization leaves it null.
    /// </summary>
    public string PostalCode { get; internal set; }

    [DataMember(Name = "city")]
    public string City { get; internal set; }

    [DataMember(Name = "phone")]
    public string PhoneNumber { get; internal set; }

    [DataMember(Name = "c")]
    public string Comment { get; internal set; }

    [DataMember(Name = "d")]
    public double Distance { get; internal set; }
    /// <summary>
    /// This property is getter-only and has no DataMember, so it stays null on deserialized
    /// stations; Currency below is the same.
    /// </summary>
    public string DistanceUnit { get;  }

    [DataMember(Name = "p")]
    public double Price { get; internal set; }
    public string Currency { get; }

    [DataMember(Name = "lpu")]
    public string LastPriceUpdateString { get; internal set; }

    /// <summary>
    /// The service gives German time, e.g. "2013-06-01 14:00" becomes 12:00 UTC in summer and
    /// "2013-12-01 14:00" 13:00 UTC in winter.
    /// </summary>
    public DateTime LastPriceUpdate
    {
      get
      {
        // convert from German time to UTC time
        DateTime result;
        // The string is parsed with the current culture. An empty, whitespace-only or unparsable
        // value skips the conversion and yields default(DateTime), which is 0001-01-01 00:00.
        if(!string.IsNullOrWhiteSpace(LastPriceUpdateString) && DateTime.TryParse(LastPriceUpdateString, null, System.Globalization.DateTimeStyles.None, out result))
          return TimeZoneInfo.ConvertTimeToUtc(result, TimeZoneInfo.FindSystemTimeZoneById("Europe/Berlin"));

        return default(DateTime);
      }
    }
    #endregion
  }
}
