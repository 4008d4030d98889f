/*
 * Looks up a key function by name and wraps it in a sorter that reorders an ObservableCollection
 * in place, by moving items.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using LPGFinderApp.Models;

namespace LPGFinderApp.Helpers
{
    public class StationListSorterFactory
    {
        private static readonly Dictionary<string, Func<Station, double>> SortKeys = new Dictionary<string, Func<Station, double>>
        {
            {"SortByPrice", station => station.Price},
            {"SortByDistance", station => station.Distance},
        };

        public StationListSorter Create(string key)
        {
            // An unknown key throws KeyNotFoundException from the dictionary indexer.
            return new StationListSorter(SortKeys[key]);
        }
    }

    /// <summary>
    /// Sorts the list in place, ascending, so bindings keep the same collection.
    /// </summary>
    public class StationListSorter
    {
        private readonly Func<Station, double> _sortKey;

        public StationListSorter(Func<Station, double> sortKey)
        {
            _sortKey = sortKey;
        }

        public void Sort(ObservableCollection<Station> stations)
        {
            // OrderBy is stable, so stations with equal keys keep their current relative order.
            var sorted = stations.OrderBy(_sortKey).ToList();
            for (var i = 0; i < sorted.Count; i++)
            {
                // Positions below i already hold the sorted prefix, so each Move pulls the next
                // item up.
                stations.Move(stations.IndexOf(sorted[i]), i);
            }
        }
    }
}
