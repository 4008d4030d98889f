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
            using var app = new TestApp(gps: null);

            foreach (var (button, title) in new[] { ("1", "Stations"), ("2", "New station"), ("3", "Favourites"), ("4", "Info") })
            {
                Assert.StartsWith($"== {title} ==", app.Type(button));
                Assert.StartsWith("== LPG Finder ==", app.Type("back"));
            }
            Assert.Contains("The stations, prices and addresses come from the station web service", app.Type("4"));
        }
    }
}
