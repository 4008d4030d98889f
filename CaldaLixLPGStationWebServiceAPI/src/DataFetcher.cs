/*
 * Calls an LPG station web service over HTTP GET and maps its JSON replies to contract types. Each
 * method builds a URL from one of three endpoint prefixes and sends it through
 * WebHelper.MakeGetRequest with an empty cookie. Replies that matter are wrapped in a UTF-8 stream
 * by GetStream and read by DataContractJsonSerializer. Station searches and address lookups also
 * pass their URL through getExtendedUrl.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading.Tasks;
using LPGStationWebServiceAPI.Contracts;

namespace CaldaLix.LPGStationWebServiceAPI
{
  public class DataFetcher : ILpgStationService
  {
    private static readonly string BaseUrl = "http://www.autogas-tankstellen-finder.de/";
    private static readonly string StationUrl = string.Concat(BaseUrl, "station_service.php?pf=wp7&");
    private static readonly string CoordsUrl = string.Concat(BaseUrl, "getCoords.php?pf=wp7&");
    private static readonly string UpdateUrl = string.Concat(BaseUrl, "webos_us.php?pf=wp7&");

    public async Task<IStation[]> GetStationsAsync(double latitude, double longitude, int radius)
    {
      // The invariant culture keeps a decimal point, so latitude 52.52 stays "52.52" even where
      // the current culture would write "52,52".
      var url = getExtendedUrl(StationUrl + "r=" + radius + "&z=13&lng=" + longitude.ToString(CultureInfo.InvariantCulture) + "&lat=" + latitude.ToString(CultureInfo.InvariantCulture));
      var content = await WebHelper.MakeGetRequest(url, cookie: string.Empty);
      var serializer = new DataContractJsonSerializer(typeof(Stations));
      Stream stream = GetStream(content);
      // The JSON key stations fills the Stations field of that name.
      var stations = (Stations)serializer.ReadObject(stream);
      return stations.stations;
    }

    public async Task UpdateStationPriceAsync(IStation station)
    {
      if (station == null) throw new ArgumentNullException("station");

      // N3 gives three decimals in the current culture, e.g. 0.689 becomes "0.689"; URL-encoding
      // keeps separators such as a comma intact in the query.
      string newPrice = string.Format("{0:N3}", station.Price);
      var url = UpdateUrl + "si=" + station.Id + "&p=" + WebUtility.UrlEncode(newPrice);
      await WebHelper.MakeGetRequest(url, cookie: string.Empty);
    }

    public async Task PutCommentOnStation(string comment)
    {
      var url = string.Empty;
      var content = await WebHelper.MakeGetRequest(url, cookie: string.Empty);
    }

    public async Task<Location> GetLocationAsync(string street, string zip, string city, string country)
    {
      // Parts are encoded one by one and joined with '+', so "Main St" and "10115" give
      // "Main+St+10115".
      var adressQuery = WebUtility.UrlEncode(street) + "+" + WebUtility.UrlEncode(zip) + "+" + WebUtility.UrlEncode(city) + "+" + WebUtility.UrlEncode(country); 
      var url = getExtendedUrl(CoordsUrl + "q=" + adressQuery);
      var content = await WebHelper.MakeGetRequest(url, cookie: string.Empty);

      var serializer = new DataContractJsonSerializer(typeof(GeoResponse));
      Stream stream = GetStream(content);
      var geoResponse = (GeoResponse)serializer.ReadObject(stream);

      // Only the first placemark is read, and its coordinates list holds longitude first, then
      // latitude; with no placemarks the method returns null.
      if (geoResponse.Placemark != null && geoResponse.Placemark.Count > 0)
      {
        var location = new Location()
          {
            Longitude = geoResponse.Placemark[0].Point.coordinates[0],
            Latitude = geoResponse.Placemark[0].Point.coordinates[1],
            Address = geoResponse.Placemark[0].address
          };

        return location;
      }

      return null;
    }

    public async Task ProposeNewStation(IStation newStation)
    {
      var cookie = string.Empty;

      // Text fields are URL-encoded, the price uses its default ToString form, and di and a are
      // sent empty.
      var addStationUrl = UpdateUrl
        + string.Format("di={0}", string.Empty)
        + string.Format("&n={0}", WebUtility.UrlEncode(newStation.Name))
        + string.Format("&s={0}", WebUtility.UrlEncode(newStation.Street))
        + string.Format("&z={0}", WebUtility.UrlEncode(newStation.PostalCode))
        + string.Format("&c={0}", WebUtility.UrlEncode(newStation.City))
        + string.Format("&p={0}", newStation.Price)
        + string.Format("&co={0}", WebUtility.UrlEncode(newStation.Comment))
        + string.Format("&a={0}", string.Empty);

      await WebHelper.MakeGetRequest(addStationUrl, cookie);
    }




    #region private stuff

    private Stream GetStream(string input)
     {
       byte[] byteArray = Encoding.UTF8.GetBytes(input);
       MemoryStream stream = new MemoryStream(byteArray);
       return stream;
     }

    /// <summary>
    /// E.g. "...q=Berlin" becomes "...q=Berlin&amp;di=test&amp;v=test"; the URL must already
    /// contain a query string.
    /// </summary>
    private static string getExtendedUrl(string url)
    {
      var newUrl = url;
      newUrl += "&di=test";
      newUrl += "&v=test";
      return newUrl;
    }

    #endregion
  }
}
