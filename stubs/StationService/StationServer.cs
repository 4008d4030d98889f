// Stand-in for the station web service: the stations of stations.txt, kept in memory, answered over
// HTTP on 127.0.0.1. Requests come through the proxy setting, so their target is an absolute URL;
// they are answered by path.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Web;
using Stubs;

namespace StationService
{
    public class StationServer : IDisposable
    {
        /// <summary>
        /// Last updates are given in German time, as the client reads them back.
        /// </summary>
        private static readonly TimeZoneInfo GermanTime = TimeZoneInfo.FindSystemTimeZoneById("Europe/Berlin");

        private readonly TcpListener _listener;
        private readonly List<StationRecord> _stations;

        public StationServer(int port)
        {
            _stations = File.ReadLines(Path.Combine(AppContext.BaseDirectory, "stations.txt"))
                .Where(line => !line.StartsWith("#"))
                .Select(line => line.Split(';'))
                .Select(fields => new StationRecord
                {
                    Id = fields[0], Name = fields[1], Latitude = Number(fields[2]), Longitude = Number(fields[3]), Street = fields[4],
                    City = fields[5], Phone = fields[6], Comment = fields[7], Price = Number(fields[8]), LastUpdate = fields[9]
                })
                .ToList();
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            _ = AcceptAsync();
        }

        public int Port { get; }

        /// <summary>
        /// The proposed stations, as their queries came in.
        /// </summary>
        public List<NameValueCollection> Proposals { get; } = new List<NameValueCollection>();

        public void Dispose()
        {
            _listener.Stop();
        }

        private async Task AcceptAsync()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await _listener.AcceptTcpClientAsync().ConfigureAwait(false);
                }
                catch (Exception)
                {
                    return; // stopped
                }
                _ = Task.Run(() => Handle(client));
            }
        }

        private void Handle(TcpClient client)
        {
            using (client)
            {
                var stream = client.GetStream();
                var reader = new StreamReader(stream);
                var target = reader.ReadLine().Split(' ')[1];
                while (!string.IsNullOrEmpty(reader.ReadLine()))
                {
                }
                var uri = new Uri(new Uri("http://127.0.0.1/"), target);
                (int status, string body) answer;
                lock (_stations)
                {
                    answer = Answer(uri.AbsolutePath, HttpUtility.ParseQueryString(uri.Query));
                }
                var content = Encoding.UTF8.GetBytes(answer.body);
                stream.Write(Encoding.ASCII.GetBytes($"HTTP/1.1 {answer.status} {(HttpStatusCode)answer.status}\r\n" +
                    $"Content-Type: application/json; charset=utf-8\r\nContent-Length: {content.Length}\r\nConnection: close\r\n\r\n"));
                stream.Write(content);
            }
        }

        private (int, string) Answer(string path, NameValueCollection query)
        {
            try
            {
                switch (path)
                {
                    case "/station_service.php":
                        return (200, StationsAround(Number(query["lat"]), Number(query["lng"]), Number(query["r"])));
                    case "/getCoords.php":
                        return (200, Geocode(query["q"]));
                    case "/webos_us.php":
                        return query["n"] != null ? Propose(query) : UpdatePrice(query["si"], Number(query["p"]));
                    default:
                        return (404, string.Empty);
                }
            }
            catch (Exception)
            {
                return (400, string.Empty);
            }
        }

        /// <summary>
        /// The stations within radius km, nearest first.
        /// </summary>
        private string StationsAround(double latitude, double longitude, double radius)
        {
            var stations = _stations
                .Select(station => new { station, distance = Distance(latitude, longitude, station.Latitude, station.Longitude) })
                .Where(near => near.distance <= radius)
                .OrderBy(near => near.distance)
                .Select(near => new
                {
                    id = near.station.Id, name = near.station.Name, lng = near.station.Longitude, lat = near.station.Latitude,
                    street = near.station.Street, city = near.station.City, phone = near.station.Phone, c = near.station.Comment,
                    d = Math.Round(near.distance, 2), p = near.station.Price, lpu = near.station.LastUpdate
                });
            return JsonSerializer.Serialize(new { stations });
        }

        /// <summary>
        /// One placemark per matching place, most specific first; coordinates are longitude, latitude.
        /// </summary>
        private static string Geocode(string address)
        {
            var placemarks = Places.Find(address).Select(place => new
            {
                address = place.Address,
                Point = new { coordinates = new[] { place.Longitude, place.Latitude, 0 } }
            });
            return JsonSerializer.Serialize(new { name = address, Status = new { code = "200", request = "geocode" }, Placemark = placemarks });
        }

        private (int, string) UpdatePrice(string id, double price)
        {
            var station = _stations.FirstOrDefault(s => s.Id == id);
            if (station == null)
            {
                return (404, string.Empty);
            }
            station.Price = price;
            station.LastUpdate = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, GermanTime).ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
            return (200, string.Empty);
        }

        private (int, string) Propose(NameValueCollection query)
        {
            if (string.IsNullOrWhiteSpace(query["n"]))
            {
                return (400, string.Empty);
            }
            Proposals.Add(query);
            Console.WriteLine($"Proposed station: {query["n"]}, {query["s"]}, price {query["p"]}, comment {query["co"]}");
            return (200, string.Empty);
        }

        /// <summary>
        /// Prices may come with a decimal comma ("0,789").
        /// </summary>
        private static double Number(string text)
        {
            return double.Parse(text.Replace(',', '.'), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The great-circle distance in km.
        /// </summary>
        private static double Distance(double latitude1, double longitude1, double latitude2, double longitude2)
        {
            double Radians(double degrees) => degrees * Math.PI / 180;
            var a = Math.Pow(Math.Sin(Radians(latitude2 - latitude1) / 2), 2)
                + Math.Cos(Radians(latitude1)) * Math.Cos(Radians(latitude2)) * Math.Pow(Math.Sin(Radians(longitude2 - longitude1) / 2), 2);
            return 2 * 6371 * Math.Asin(Math.Sqrt(a));
        }

        private class StationRecord
        {
            public string Id, Name, Street, City, Phone, Comment, LastUpdate;
            public double Latitude, Longitude, Price;
        }
    }
}
