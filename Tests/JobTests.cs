/*
 * End-to-end tests that drive the app through TestApp by typing menu choices and field values,
 * then check the returned screen text and the page models behind it. Constructor arguments set the
 * GPS fix (null for none), whether the service can be reached and which settings file to start
 * from. Each test disposes its app.
 */
using System;
using System.Linq;
using LPGFinderApp.PageModels;
using LPGFinderApp.Settings;
using LPGFinderApp.Models;
using Plugin.Settings;
using Stubs;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The jobs, typed into the app as the launcher starts it.
    /// </summary>
    public class JobTests
    {
        [Fact]
        public void EachMainMenuButtonOpensItsPage()
        {
            // With no fix, the main menu still opens every page.
            using var app = new TestApp(gps: null);

            // After each button, "back" returns to the main menu, so every pair starts from the
            // same screen.
            foreach (var (button, title) in new[] { ("1", "Stations"), ("2", "New station"), ("3", "Favourites"), ("4", "Info") })
            {
                Assert.StartsWith($"== {title} ==", app.Type(button));
                Assert.StartsWith("== LPG Finder ==", app.Type("back"));
            }
            // The info page carries the notice about where the data comes from.
            Assert.Contains("The stations, prices and addresses come from the station web service", app.Type("4"));
        }

        [Fact]
        public void StationsNearMeAreListedNearestFirstWithAnAdOnEveryThirdLoad()
        {
            // With default arguments a position is known and stations load.
            using var app = new TestApp();

            // Opens the list three times, going back to the menu in between.
            var screens = app.Type("1", "back", "1", "back", "1");

            // Station rows are numbered from 3 because 1 and 2 are Sort and Position. Each row
            // reads name | address, city | price | distance, and the next row follows directly.
            Assert.Contains("[3] Autogas Mitte | Invalidenstraße 50, Berlin | 0.749 EUR | 2.1 km\n[4] LPG Kreuzberg", screens);
            var stations = app.PageModel<StationListPageModel>().Stations;
            Assert.Equal(5, stations.Count);
            // The default order is by distance, ascending.
            Assert.Equal(stations.OrderBy(s => s.Distance), stations);
            // Across three loads the ad marker appears exactly once, so splitting on it gives two
            // parts.
            Assert.Equal(2, screens.Split(TestApp.InterstitialAd).Length);
        }

        [Fact]
        public void WithoutAFixOrStationsOrServiceTheListSaysWhy()
        {
            using (var app = new TestApp(gps: null))
            {
                // Without a fix, only the Sort and Position entries are shown, with no message.
                Assert.EndsWith("== Stations ==\n[1] Sort\n[2] Position\n", app.Type("1"));
            }
            using (var app = new TestApp(gps: "0,0"))
            {
                // A fix with no stations nearby shows an explicit message.
                Assert.EndsWith("[2] Position\nNo stations found nearby\n", app.Type("1"));
            }
            using (var app = new TestApp(serviceReachable: false))
            {
                // If the service can't be reached, there is an error, no loading overlay is left
                // behind, and the list is hidden.
                var screen = app.Type("1");
                Assert.Contains("(error) The stations could not be loaded", screen);
                Assert.DoesNotContain(TestApp.LoadingOverlay, screen);
                Assert.False(app.PageModel<StationListPageModel>().ShowStationsList);
            }
        }

        [Fact]
        public void SortingOrdersByPriceOrDistanceAndCancelKeepsTheOrder()
        {
            using var app = new TestApp();
            app.Type("1");
            // Keeps a reference: the sorter reorders this same collection in place, so the later
            // checks see its new order.
            var stations = app.PageModel<StationListPageModel>().Stations;

            // Sort, then option 1, orders by price.
            app.Type("1", "1");
            Assert.Equal(stations.OrderBy(s => s.Price), stations);
            var byPrice = stations.ToList();
            // Option 3 cancels and must leave the price order untouched.
            app.Type("1", "3");
            Assert.Equal(byPrice, stations);
            app.Type("1", "2");
            Assert.Equal(stations.OrderBy(s => s.Distance), stations);
            // Shows that the two orders differ for this data, so the distance sort really happens.
            Assert.NotEqual(byPrice, stations);
        }

        [Fact]
        public void ThePositionPageOffersGpsAndTheNewestAddressesAndOkReloadsTheList()
        {
            using var app = new TestApp();
            // Four saves: the oldest is dropped and the newest three are kept.
            var positions = new PositionSettings(CrossSettings.Current);
            positions.SavePosition(new ThePosition { DisplayString = "Old", Latitude = 52.52, Longitude = 13.40 });
            positions.SavePosition(new ThePosition { DisplayString = "Berlin", Latitude = 52.52, Longitude = 13.40 });
            positions.SavePosition(new ThePosition { DisplayString = "Strasbourg", Latitude = 48.58, Longitude = 7.75 });
            positions.SavePosition(new ThePosition { DisplayString = "Hamburg", Latitude = 53.55, Longitude = 9.99 });
            app.Type("1");

            // Entry 1 is the current position, then the saved addresses newest first with the
            // newest starred, then the search entry.
            Assert.Contains("[1] Current position\n[2] * Hamburg\n[3] Strasbourg\n[4] Berlin\n[5] Search address", app.Type("2"));
            Assert.Contains("[3] Autogas Mitte", app.Type("7"));
            // Picking a saved address on the position page reloads the list around that address.
            Assert.Contains("[3] GPL Gare", app.Type("2", "3", "6"));
        }

        [Fact]
        public void ASearchedAddressIsSavedFirstAndSelected()
        {
            using var app = new TestApp();
            // List, position page, then search address, which is entry 2 when no address is saved
            // yet.
            app.Type("1", "2", "2");

            // A field is set by typing its number and a value; 5 starts the search.
            var confirm = app.Type("1 Reeperbahn 1", "3 Hamburg", "5");
            // The match is shown for confirmation, with no loading overlay left behind.
            Assert.Contains("Is this the right location?\nReeperbahn 1, Hamburg, Germany", confirm);
            Assert.DoesNotContain(TestApp.LoadingOverlay, confirm);
            // Confirming with 1 saves the address, lists it first and stars it.
            Assert.Contains("[2] * Reeperbahn 1, Hamburg, Germany", app.Type("1"));
            // Stored positions come back newest first.
            Assert.Equal("Hamburg", new PositionSettings(CrossSettings.Current).LoadPositions().First().City);
        }

        [Fact]
        public void ASearchWithoutMatchOrServiceSaysSoAndClearResetsTheFields()
        {
            using (var app = new TestApp())
            {
                app.Type("1", "2", "2");
                // An address with no match gives an error.
                Assert.Contains("(error) No location found", app.Type("1 Nowhere 1", "3 Atlantis", "5"));
                // Choosing 6 empties street, zip and city and restores the default country, even
                // after the country was changed.
                Assert.Contains("[1] Street: \n[2] Zip: \n[3] City: \n[4] Country: Germany\n", app.Type("4 France", "6"));
            }
            using (var app = new TestApp(serviceReachable: false))
            {
                // If the service can't be reached, the lookup reports its own error.
                Assert.Contains("(error) The location could not be looked up", app.Type("1", "2", "2", "3 Hamburg", "5"));
            }
        }

        [Fact]
        public void AStationsPageShowsItsDetailsAndHidesWhatIsEmpty()
        {
            using var app = new TestApp(gps: "48.58,7.75");
            // The expected text uses local time and the "g" format, like
            // Station.DisplayLastUpdate.
            var lastUpdate = new DateTime(2026, 12, 12, 9, 0, 0, DateTimeKind.Utc).ToLocalTime().ToString("g");

            // The station page shows name, address, phone, price and update time, then four
            // actions.
            Assert.EndsWith("== Station ==\nGPL Neudorf\n135 Route du Rhin, Strasbourg\n03 88 00 00 01\n0.899 EUR\n" +
                $"(Last price update: {lastUpdate})\n[1] Is the price still right?\n[2] New price\n[3] Directions\n[4] Add to favourites\n",
                app.Type("1", "4"));
            // Lines for a missing phone and price are left out; with no update time the
            // parenthesis stays, with an empty value.
            Assert.Contains("== Station ==\nGPL Gare\n3 Place de la Gare, Strasbourg\n(Last price update: )\n[1]", app.Type("back", "3"));
        }

        [Fact]
        public void APriceIsConfirmedOrUpdatedAndTheNextListShowsIt()
        {
            using var app = new TestApp();
            // Opens the page of the station in row 3.
            app.Type("1", "3");

            // Option 1 confirms the current price.
            Assert.Contains("(success) Thank you, the price was confirmed", app.Type("1", "1"));
            // Option 2 opens the update page, and 3 leaves it for the station page.
            Assert.Contains("== Update price ==", app.Type("1", "2", "3"));
            Assert.IsType<StationPageModel>(app.PageModel<object>());
            // A price that is not a number is refused, and the update page stays open.
            Assert.Contains("(error) The price could not be updated", app.Type("1", "2", "1 abc", "2"));
            Assert.IsType<UpdateStationPageModel>(app.PageModel<object>());
            // A valid price is accepted and returns to the station page.
            Assert.Contains("(success) Thank you, the price was updated", app.Type("1 0.699", "2"));
            Assert.IsType<StationPageModel>(app.PageModel<object>());

            app.Type("back", "back", "1");
            var station = app.PageModel<StationListPageModel>().Stations.Single(s => s.Name == "Autogas Mitte");
            Assert.Equal(0.699, station.Price);
            // The new update time must fall within the two minutes before now, in UTC.
            Assert.InRange(DateTime.UtcNow - station.LastPriceUpdate.ToUniversalTime(), TimeSpan.Zero, TimeSpan.FromMinutes(2));
        }

        [Fact]
        public void DirectionsGoToTheStationOrToItsStreetNumberRoundedDown()
        {
            using var app = new TestApp(gps: "48.58,7.75");

            // Each station's directions go to the coordinates shown for it.
            Assert.Contains("(maps) Driving to GPL Gare at 48.585, 7.735", app.Type("1", "3", "3"));
            Assert.Contains("(maps) Driving to GPL Neudorf at 48.5672, 7.7789", app.Type("back", "4", "3"));
        }

        [Fact]
        public void FavouritesSurviveARestartOpenTheirStationAndAreRemoved()
        {
            // The settings file outlives the first app, so the second app starts with its
            // favourites.
            string settingsFile;
            using (var app = new TestApp())
            {
                settingsFile = app.SettingsFile;
                // Adding a favourite turns the action into Remove.
                Assert.Contains("[4] Remove from favourites", app.Type("1", "3", "4"));
                // A second station is added from row 4 of the list.
                app.Type("back", "4", "4");
            }
            using (var app = new TestApp(settingsFile: settingsFile))
            {
                // After the restart the favourites page lists both stations, each followed by its
                // Remove action.
                Assert.Contains("[1] Autogas Mitte | Invalidenstraße 50, Berlin | [2] Remove\n[3] LPG Kreuzberg", app.Type("3"));
                // Opening the first favourite and removing it switches the action back to Add.
                Assert.Contains("[4] Add to favourites", app.Type("1", "4"));
                // Back on the favourites page only the other station remains.
                Assert.EndsWith("== Favourites ==\n[1] LPG Kreuzberg | Skalitzer Straße 20, Berlin | [2] Remove\n", app.Type("back"));
                // Its Remove action empties the list.
                Assert.EndsWith("== Favourites ==\n", app.Type("2"));
            }
        }

        [Fact]
        public void AProposedStationIsRecordedAndARefusedOneKeepsItsData()
        {
            using var app = new TestApp();

            // The first submission fails, yet the typed street stays in the page model.
            Assert.Contains("(error) The station could not be submitted", app.Type("2", "2 Teststraße 1", "3 0.75", "5"));
            Assert.Equal("Teststraße 1", app.PageModel<NewStationPageModel>().NewStation.Street);
            // Filling the rest and submitting returns to the main menu.
            Assert.Contains("(success) The station was submitted\n== LPG Finder ==",
                app.Type("1 LPG Test", "4 New pump", "5"));
            // The server stub records exactly one proposal, keyed by short field names.
            var proposal = Assert.Single(app.Server.Proposals);
            Assert.Equal(("LPG Test", "Teststraße 1", "0.75", "New pump"), (proposal["n"], proposal["s"], proposal["p"], proposal["co"]));

            // Reopening the form, typing a name and choosing 6 leaves every field empty and the
            // price 0.
            Assert.Contains("[1] Name: \n[2] Street: \n[3] Price: 0\n[4] Comment: \n", app.Type("2", "1 Other", "6"));
        }
    }
}
