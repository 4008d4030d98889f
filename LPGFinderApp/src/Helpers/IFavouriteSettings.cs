/*
 * Abstraction over the favourite-station store: load the list, save one station, remove one.
 */
using System.Collections.Generic;
using LPGFinderApp.Models;

namespace LPGFinderApp.Helpers
{
    public interface IFavouriteSettings
    {
        IEnumerable<Station> LoadFavouriteStations();
        void Save(Station station);
        void Remove(Station station);
    }
}
