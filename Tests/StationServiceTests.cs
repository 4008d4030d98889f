using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using DataFetcher = CaldaLix.LPGStationWebServiceAPI.DataFetcher;
using LPGFinderApp.Models;
using StationService;
using Xunit;

namespace Tests
{
    /// <summary>
    /// DataFetcher against the web service stand-in, reached through the proxy setting.
    /// </summary>
    public sealed class StationServiceTests : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system pick a free port, which the server then reports through Port.
        /// </summary>
        private readonly StationServer _server = new StationServer(0);
        private readonly DataFetcher _fetcher = new DataFetcher();

        public StationServiceTests()
        {
            // Requests that go through the default proxy end up at this server, whatever host
            // their URL names.
            WebRequest.DefaultWebProxy = new WebProxy($"http://127.0.0.1:{_server.Port}");
        }

        public void Dispose()
        {
            // Stopping the listener ends its accept loop, so the port of this test's server is
            // released.
            _server.Dispose();
        }

        [Fact]
        public async Task StationsAroundAPointComeNearestFirst()
        {
            var stations = await _fetcher.GetStationsAsync(53.5511, 9.9937, 100);

            Assert.Equal(new[] { "6", "7", "9", "8" }, stations.Select(s => s.Id));
            // Distances must already be in ascending order, so sorting them changes nothing.
            Assert.Equal(stations.Select(s => s.Distance).OrderBy(d => d), stations.Select(s => s.Distance));
            var first = stations[0];
            Assert.Equal(("Autogas Reeperbahn", "Reeperbahn 1", "Hamburg", "040 1234567", 0.759, 53.5496, 9.966),
                (first.Name, first.Street, first.City, first.PhoneNumber, first.Price, first.Latitude, first.Longitude));
            // The server writes its times in German local time, so the check compares both sides
            // in UTC to stay independent of the machine's time zone.
            Assert.Equal(new DateTime(2026, 12, 11, 6, 50, 0, DateTimeKind.Utc), first.LastPriceUpdate.ToUniversalTime());
        }

        [Fact]
        public async Task AnAddressIsGeocodedAndAnUnknownOneIsNot()
        {
            var location = await _fetcher.GetLocationAsync("Reeperbahn 1", "20359", "Hamburg", "Germany");

            Assert.Equal((53.5496, 9.966, "Reeperbahn 1, Hamburg, Germany"), (location.Latitude, location.Longitude, location.Address));
            Assert.Null(await _fetcher.GetLocationAsync("Nowhere 1", "", "Atlantis", ""));
        }

        [Fact]
        public async Task APriceUpdateShowsInTheNextListAndAnUnknownIdThrows()
        {
            // This changes only this test's server, which keeps its stations in memory.
            await _fetcher.UpdateStationPriceAsync(new Station { Id = "6", Price = 0.699 });

            var updated = (await _fetcher.GetStationsAsync(53.5511, 9.9937, 100)).Single(s => s.Id == "6");
            Assert.Equal(0.699, updated.Price);
            // The server stamps the update to the whole minute, so the stamp is never later than
            // now and the difference stays at zero or above.
            Assert.InRange(DateTime.UtcNow - updated.LastPriceUpdate.ToUniversalTime(), TimeSpan.Zero, TimeSpan.FromMinutes(2));
            // The server answers 404 for an id it does not hold, and the fetcher must turn that
            // into a WebException.
            await Assert.ThrowsAsync<WebException>(() => _fetcher.UpdateStationPriceAsync(new Station { Id = "99", Price = 0.7 }));
        }

        [Fact]
        public async Task AProposalIsRecordedAndOneWithoutANameIsRefused()
        {
            await _fetcher.ProposeNewStation(new Station
                { Name = "LPG Test", Street = "Teststraße 1", PostalCode = "10115", City = "Berlin", Price = 0.75, Comment = "New pump" });

            // Proposals keeps each raw query, so the price is checked as text sent with a decimal
            // point.
            var proposal = Assert.Single(_server.Proposals);
            Assert.Equal(("LPG Test", "Teststraße 1", "10115", "Berlin", "0.75", "New pump"),
                (proposal["n"], proposal["s"], proposal["z"], proposal["c"], proposal["p"], proposal["co"]));
            await Assert.ThrowsAsync<WebException>(() => _fetcher.ProposeNewStation(new Station { Street = "Teststraße 2" }));
            // The refused proposal must not have been recorded.
            Assert.Single(_server.Proposals);
        }
    }
}
