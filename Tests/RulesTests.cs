/*
 * Unit tests of single rules: sorting, saved positions, favourites and the choice of position
 * source, each against settings stored under its own temporary path.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using LPGFinderApp.Helpers;
using LPGFinderApp.Models;
using LPGFinderApp.Settings;
using LPGFinderApp.ViewModels;
using Plugin.Geolocator;
using Plugin.Settings;
using Xunit;

namespace Tests
{
    public class RulesTests
    {
        public RulesTests()
        {
            // xUnit builds a new instance for each test, so each test gets a new settings path and
            // no stored values carry over.
            Environment.SetEnvironmentVariable("LPG_SETTINGS", Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json"));
        }

        [Fact]
        public void SortersOrderTheListInPlaceAscending()
        {
            var stations = new ObservableCollection<Station>
            {
                new Station { Name = "A", Price = 0.75, Distance = 1 },
                new Station { Name = "B", Price = 0.70, Distance = 3 },
                new Station { Name = "C", Price = 0.72, Distance = 2 },
            };
            var factory = new StationListSorterFactory();

            factory.Create("SortByPrice").Sort(stations);
            // Price order 0.70, 0.72, 0.75 gives B, C, A.
            Assert.Equal("BCA", string.Concat(stations.Select(s => s.Name)));
            factory.Create("SortByDistance").Sort(stations);
            // Distance order 1, 2, 3 gives A, C, B.
            Assert.Equal("ACB", string.Concat(stations.Select(s => s.Name)));
        }

        [Fact]
        public void ThreePositionsAreKeptNewestFirst()
        {
            var settings = new PositionSettings(CrossSettings.Current);
            foreach (var city in new[] { "A", "B", "C", "D" })
            {
                settings.SavePosition(new ThePosition { City = city });
            }

            // Of four saves only the three newest are kept, newest first; a new instance reads
            // them back from storage.
            Assert.Equal(new[] { "D", "C", "B" }, new PositionSettings(CrossSettings.Current).LoadPositions().Select(p => p.City));
        }

        [Fact]
        public void FavouritesAreSavedAndRemovedById()
        {
            var lastUpdate = new DateTime(2026, 12, 1, 10, 0, 0, DateTimeKind.Utc);
            var favourites = new FavouriteSettings(CrossSettings.Current);
            favourites.Save(new Station { Id = "1", Name = "One", Price = 0.7, LastPriceUpdate = lastUpdate });
            favourites.Save(new Station { Id = "2", Name = "Two" });
            // The same Id replaces the earlier entry.
            favourites.Save(new Station { Id = "2", Name = "Two again" });
            // The replaced entry ends up last, because Save appends.
            Assert.Equal(new[] { "One", "Two again" }, new FavouriteSettings(CrossSettings.Current).LoadFavouriteStations().Select(s => s.Name));

            new FavouriteSettings(CrossSettings.Current).Remove(new Station { Id = "2" });

            var kept = Assert.Single(new FavouriteSettings(CrossSettings.Current).LoadFavouriteStations());
            // Price and the UTC update time survive the round trip through the stored values.
            Assert.Equal(("1", 0.7, lastUpdate), (kept.Id, kept.Price, kept.LastPriceUpdate));
        }

        [Fact]
        public async Task TheLocationProviderPicksThePositionSource()
        {
            // With LPG_GPS set, GPS lookups yield latitude 50.
            Environment.SetEnvironmentVariable("LPG_GPS", "50,8");
            var settings = new PositionSettings(CrossSettings.Current);
            var factory = new LocationProviderFactory(CrossGeolocator.Current, settings);
            var gps = new PositionByGpsViewModel(CrossGeolocator.Current);

            // An address entry yields its own coordinates.
            Assert.Equal(48, (await factory.Create(new PositionByAddressViewModel(new ThePosition { Latitude = 48 })).DeterminePosition()).Latitude);
            Assert.Equal(50, (await factory.Create(gps).DeterminePosition()).Latitude);
            // With no entry and UseGps on, the factory uses GPS.
            Assert.Equal(50, (await factory.Create(null).DeterminePosition()).Latitude);
            settings.UseGps = false;
            // With no entry, GPS off and no saved address, the position is null.
            Assert.Null(await factory.Create(null).DeterminePosition());
            settings.SavePosition(new ThePosition { Latitude = 53 });
            // With a saved address, the newest one is used.
            Assert.Equal(53, (await factory.Create(null).DeterminePosition()).Latitude);

            Environment.SetEnvironmentVariable("LPG_GPS", null);
            // Without a fix, the GPS provider returns null.
            Assert.Null(await factory.Create(gps).DeterminePosition());
        }
    }
}
