// Stand-in for the station web service, which cannot be reached here: serves station_service.php,
// getCoords.php and webos_us.php on 127.0.0.1 at the port given on the command line. The app
// reaches it through the proxy setting: http_proxy=http://127.0.0.1:PORT.
using System;
using System.Threading;

namespace StationService
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            using var server = new StationServer(int.Parse(args[0]));
            Console.WriteLine($"Station web service stand-in on http://127.0.0.1:{server.Port}");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
