/*
 * Provides an ILpgStationService that never contacts a server. Each call waits about three
 * seconds, then returns fixed data or nothing. Station names are numbered from a static counter
 * shared by all instances, so each new list continues where the previous one stopped.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LPGFinderApp.Models;
using LPGStationWebServiceAPI.Contracts;

namespace LPGFinderApp
{
    public class DummyLpgStationService : ILpgStationService
    {
        private static int _counter;

        public Task<IStation[]> GetStationsAsync(double latitude, double longitude, int radius)
        {
            return Task.Run(() =>
            {
                // The blocking Wait runs inside Task.Run, so the delay blocks a pool thread and
                // not the caller's thread.
                Task.Delay(3000).Wait();
                var list = new List<IStation>();
                for (var i = 0; i < 20; i++)
                {
                    list.Add(CreateStation());    
                }
                return list.ToArray();
            });
        }

        public Task UpdateStationPriceAsync(IStation station)
        {
            return Task.Delay(3000);
        }

        public Task PutCommentOnStation(string comment)
        {
            return Task.Delay(3000);
        }

        public Task<LPGStationWebServiceAPI.Contracts.Location> GetLocationAsync(string street, string zip, string city, string country)
        {
            return Task.Run(() =>
            {
                Task.Delay(3000).Wait();
                return new LPGStationWebServiceAPI.Contracts.Location { Latitude = 80, Longitude = 10, Address = "Dummy Address" };
            });
        }

        public Task ProposeNewStation(IStation newStation)
        {
            return Task.Delay(3000);
        }

        private Station CreateStation()
        {
            // The post-increment uses the current counter value and then advances it. For example,
            // the first list holds Name0 through Name19, and the next list starts at Name20.
            return new Station { Name = "Name" + _counter++, Street = "Street", PostalCode = "12345", City = "City", Comment = "Comment" };
        }
    }
}
