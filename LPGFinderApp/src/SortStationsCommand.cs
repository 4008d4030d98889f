/*
 * A command that lets the user sort a StationListPageModel's stations by price or by distance. It
 * is enabled only while the list has items, and it re-evaluates that whenever the collection
 * changes. Executing it shows an action sheet, maps the chosen localized label to a sorter key,
 * and passes the page model's Stations collection to the sorter the factory creates for that key.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using LPGFinderApp.Helpers;
using LPGFinderApp.PageModels;
using LPGFinderApp.Resources;

namespace LPGFinderApp
{
    public class SortStationsCommand : Command
    {
        private readonly StationListPageModel _stationListPageModel;
        private readonly StationListSorterFactory _stationListSorterFactory;
        private readonly Dictionary<string, string> _answerToKeyMap;

        public SortStationsCommand(StationListPageModel stationListPageModel)
        {
            // Maps the localized button labels back to fixed sorter keys, so the factory keys do
            // not depend on the UI language.
            _answerToKeyMap = new Dictionary<string, string>
            {
                {Strings.StationListPageModel_SortByPrice_ButtonLabel, "SortByPrice"},
                {Strings.StationListPageModel_SortByDistance_ButtonLabel, "SortByDistance"},
            };
            _stationListPageModel = stationListPageModel;
            // Subscribing here keeps CanExecute in step with the list contents. Stations must be
            // non-null at construction, or this line throws.
            _stationListPageModel.Stations.CollectionChanged += StationsOnCollectionChanged;

            _stationListSorterFactory=new StationListSorterFactory();
        }

        protected override bool OnCanExecute(object parameter)
        {
            return _stationListPageModel?.Stations != null && _stationListPageModel.Stations.Count > 0;
        }

        /// <summary>
        /// The method is async void because the base OnExecute returns void, so callers cannot
        /// await the sort.
        /// </summary>
        protected override async void OnExecute(object parameter)
        {
            var answer = await _stationListPageModel.CoreMethods.DisplayActionSheet(Strings.StationListPageModel_SortDialogTitle,
                Strings.StationListPageModel_SortDialog_CancelButtonLabel, null,
                Strings.StationListPageModel_SortByPrice_ButtonLabel,
                Strings.StationListPageModel_SortByDistance_ButtonLabel);

            string key;
            // Cancelling or dismissing the sheet gives the cancel label or null, and neither is in
            // the map, so nothing is sorted.
            if (answer == null || !_answerToKeyMap.TryGetValue(answer, out key))
            {
                return;
            }
            var sorter=_stationListSorterFactory.Create(key);
            sorter.Sort(_stationListPageModel.Stations);
        }

        private void StationsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            ChangeCanExecute();
        }
    }
}
