/*
 * Persists favourite stations in a key-value settings store as numbered slots: each field of slot
 * n is stored under its key with "_n" appended, and a true IsSet flag marks the slot as in use.
 * Loading reads slots from 0 until the first unset flag. Save and Remove first load the whole
 * list, drop any station with the same Id, append the new one when saving, and then rewrite every
 * slot from 0.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using LPGFinderApp.Models;
using Plugin.Settings.Abstractions;

namespace LPGFinderApp.Helpers
{
    /// <summary>
    /// Keeps the favourite stations in the app settings, one slot per station, matched by Id.
    /// </summary>
    public class FavouriteSettings : IFavouriteSettings
    {
        /// <summary>
        /// Each key gets "_" and the slot index appended, e.g. FavouriteIdKey_2 holds the Id of
        /// slot 2.
        /// </summary>
        internal const string IsSetKey = "FavouriteIsSetKey";
        internal const string IdKey = "FavouriteIdKey";
        internal const string NameKey = "FavouriteNameKey";
        internal const string StreetKey = "FavouriteStreetKey";
        internal const string PostalCodeKey = "FavouritePostalCodeKey";
        internal const string CityKey = "FavouriteCityKey";
        internal const string PhoneNumberKey = "FavouritePhoneNumberKey";
        internal const string CommentKey = "FavouriteCommentKey";
        internal const string LatitudeKey = "FavouriteLatitudeKey";
        internal const string LongitudeKey = "FavouriteLongitudeKey";
        internal const string PriceKey = "FavouritePriceKey";
        internal const string LastPriceUpdateKey = "FavouriteLastPriceUpdateKey";

        private readonly ISettings _appSettings;

        public FavouriteSettings(ISettings appSettings)
        {
            _appSettings = appSettings;
        }

        /// <summary>
        /// Loading stops at the first unset slot.
        /// </summary>
        public IEnumerable<Station> LoadFavouriteStations()
        {
            var idx = 0;
            // A missing flag reads as false, so an empty store yields no stations.
            while (_appSettings.GetValueOrDefault(IsSetKey + $"_{idx}", false))
            {
                // Lazy: a slot is read only when the caller enumerates that far.
                yield return LoadStation(idx++);
            }
        }

        public void Save(Station station)
        {
            // ToArray finishes reading every slot before any is overwritten. A station with a
            // known Id moves to the end: with slots A,B,C, saving B again gives A,C,B.
            SaveStations(LoadFavouriteStations().Where(s => s.Id != station.Id).Concat(new[] { station }).ToArray());
        }

        public void Remove(Station station)
        {
            // Removing an unknown Id rewrites the same list unchanged.
            SaveStations(LoadFavouriteStations().Where(s => s.Id != station.Id).ToArray());
        }

        /// <summary>
        /// Rewrites the slots from 0 and unsets the slot after the last, so loading stops there.
        /// </summary>
        private void SaveStations(Station[] stations)
        {
            for (var idx = 0; idx < stations.Length; idx++)
            {
                SaveStation(idx, stations[idx]);
            }
            // With three stations this clears IsSet_3; slots 4 and up may still hold old data but
            // are never reached. An empty list clears IsSet_0.
            _appSettings.AddOrUpdateValue(IsSetKey + $"_{stations.Length}", false);
        }

        private Station LoadStation(int idx)
        {
            // A missing field falls back to an empty string or 0.0; a missing date falls back to
            // default(DateTime) written in "o" format, which parses back to that same default.
            return new Station
            {
                Id = _appSettings.GetValueOrDefault(IdKey + $"_{idx}", string.Empty),
                Name = _appSettings.GetValueOrDefault(NameKey + $"_{idx}", string.Empty),
                Street = _appSettings.GetValueOrDefault(StreetKey + $"_{idx}", string.Empty),
                PostalCode = _appSettings.GetValueOrDefault(PostalCodeKey + $"_{idx}", string.Empty),
                City = _appSettings.GetValueOrDefault(CityKey + $"_{idx}", string.Empty),
                PhoneNumber = _appSettings.GetValueOrDefault(PhoneNumberKey + $"_{idx}", string.Empty),
                Comment = _appSettings.GetValueOrDefault(CommentKey + $"_{idx}", string.Empty),
                Latitude = _appSettings.GetValueOrDefault(LatitudeKey + $"_{idx}", 0.0),
                Longitude = _appSettings.GetValueOrDefault(LongitudeKey + $"_{idx}", 0.0),
                Price = _appSettings.GetValueOrDefault(PriceKey + $"_{idx}", 0.0),
                LastPriceUpdate = DateTime.Parse(_appSettings.GetValueOrDefault(LastPriceUpdateKey + $"_{idx}", default(DateTime).ToString("o")),
                    CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind)
            };
        }

        private void SaveStation(int idx, Station station)
        {
            // Marks the slot as in use, so LoadFavouriteStations reads it.
            _appSettings.AddOrUpdateValue(IsSetKey + $"_{idx}", true);
            _appSettings.AddOrUpdateValue(IdKey + $"_{idx}", station.Id);
            _appSettings.AddOrUpdateValue(NameKey + $"_{idx}", station.Name);
            _appSettings.AddOrUpdateValue(StreetKey + $"_{idx}", station.Street);
            _appSettings.AddOrUpdateValue(PostalCodeKey + $"_{idx}", station.PostalCode);
            _appSettings.AddOrUpdateValue(CityKey + $"_{idx}", station.City);
            _appSettings.AddOrUpdateValue(PhoneNumberKey + $"_{idx}", station.PhoneNumber);
            _appSettings.AddOrUpdateValue(CommentKey + $"_{idx}", station.Comment);
            _appSettings.AddOrUpdateValue(LatitudeKey + $"_{idx}", station.Latitude);
            _appSettings.AddOrUpdateValue(LongitudeKey + $"_{idx}", station.Longitude);
            _appSettings.AddOrUpdateValue(PriceKey + $"_{idx}", station.Price);
            // The round-trip "o" string keeps the ticks and the DateTimeKind, which LoadStation
            // restores with RoundtripKind.
            _appSettings.AddOrUpdateValue(LastPriceUpdateKey + $"_{idx}", station.LastPriceUpdate.ToString("o"));
        }
    }
}
