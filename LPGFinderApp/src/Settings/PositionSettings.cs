/*
 * Persists the GPS preference, the location-availability flag and a history of up to three
 * positions in a key-value settings store. Each history entry is stored under per-field keys
 * suffixed with its slot index, for example StreetKey_0, together with an IsSetKey flag that marks
 * the slot as filled. SavePosition puts the new position in slot 0 and moves the previous first
 * two down one slot, so the oldest entry drops off. LoadPositions reads the slots in order and
 * stops at the first unset one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LPGFinderApp.Models;
using LPGFinderApp.Resources;
using Plugin.Settings.Abstractions;

namespace LPGFinderApp.Settings
{
    internal class PositionSettings : IPositionSettings
    {
        private static readonly bool UseGpsDefault = true;
        private static readonly string StreetDefault = string.Empty;
        private static readonly bool IsSetDefault = false;
        private static readonly string ZipDefault = string.Empty;
        private static readonly string CityDefault = string.Empty;
        /// <summary>
        /// The default country comes from a localized resource and is used only when a slot's
        /// country key is missing.
        /// </summary>
        private static readonly string CountryDefault = Strings.EnterPositionPageModel_DefaultCountry;
        private static readonly string DisplayStringDefault = string.Empty;
        private static readonly double LatitudeDefault = 0.0;
        private static readonly double LongitudeDefault = 0.0;
        private static readonly bool IsLocationAvailableDefault = false;
        /// <summary>
        /// MinIndex is inclusive and MaxIndex is exclusive, which gives slots 0, 1 and 2.
        /// </summary>
        private const int MinIndex = 0;
        private const int MaxIndex = 3;

        internal const string UseGpsKey = "UseGpsKey";
        internal const string StreetKey = "StreetKey";
        internal const string IsSetKey = "IsSetKey";
        internal const string ZipKey = "ZipKey";
        internal const string CityKey = "CityKey";
        internal const string CountryKey = "CountryKey";
        internal const string DisplayStringKey = "DisplayStringKey";
        internal const string LatitudeKey = "LatitudeKey";
        internal const string LongitudeKey = "LongitudeKey";
        internal const string IsLocationAvailableKey = "IsLocationAvailableKey";

        private readonly ISettings _appSettings;

        public PositionSettings(ISettings appSettings)
        {
            _appSettings = appSettings;
        }

        public bool UseGps
        {
            get
            {
                return _appSettings.GetValueOrDefault(UseGpsKey, UseGpsDefault);
            }
            set
            {
                _appSettings.AddOrUpdateValue(UseGpsKey, value);
            }
        }

        public bool IsLocationAvailable
        {
            get
            {
                return _appSettings.GetValueOrDefault(IsLocationAvailableKey, IsLocationAvailableDefault);
            }
            set
            {
                _appSettings.AddOrUpdateValue(IsLocationAvailableKey, value);
            }
        }

        public void SavePosition(IPosition position)
        {
            // The old entries are read before anything is written, and Take(2) leaves room for the
            // new entry within three slots. For example, a history of [A,B,C] plus a new D becomes
            // [D,A,B].
            var oldPositions = LoadPositions().Take(2).ToArray();
            SavePosition(MinIndex, position);
            var idx = MinIndex + 1;
            // Each old entry moves one slot down. With an empty history, only slot 0 is written.
            foreach (var oldPosition in oldPositions)
            {
                SavePosition(idx++, oldPosition);
            }
        }

        public IEnumerable<IPosition> LoadPositions()
        {
            var idx = MinIndex;
            // The iterator is lazy: each slot is read from settings only when it is enumerated,
            // and an unset slot ends the sequence even if later slots are set.
            while (idx < MaxIndex)
            {
                var position = LoadPosition(idx);
                if (position == null)
                {
                    yield break;
                }
                yield return position;
                idx++;
            }
        }

        private IPosition LoadPosition(int idx)
        {
            // A missing or false IsSetKey flag marks the slot as empty, and the returned null ends
            // enumeration in LoadPositions.
            if (!_appSettings.GetValueOrDefault(IsSetKey + $"_{idx}", IsSetDefault))
            {
                return null;
            }
            var street = _appSettings.GetValueOrDefault(StreetKey + $"_{idx}", StreetDefault);
            var zip = _appSettings.GetValueOrDefault(ZipKey + $"_{idx}", ZipDefault);
            var city = _appSettings.GetValueOrDefault(CityKey + $"_{idx}", CityDefault);
            var country = _appSettings.GetValueOrDefault(CountryKey + $"_{idx}", CountryDefault);
            var latitude = _appSettings.GetValueOrDefault(LatitudeKey + $"_{idx}", LatitudeDefault);
            var longitude = _appSettings.GetValueOrDefault(LongitudeKey + $"_{idx}", LongitudeDefault);
            var displayString = _appSettings.GetValueOrDefault(DisplayStringKey + $"_{idx}", DisplayStringDefault);
            return new ThePosition {City = city, Country = country, Latitude = latitude, Longitude = longitude, Street = street, Zip = zip, DisplayString = displayString};
        }

        private void SavePosition(int idx, IPosition position)
        {
            // A null position is rejected before any key is written, so a null argument to the
            // public SavePosition throws without storing anything.
            if (position == null)
            {
                throw new ArgumentNullException(nameof(position));
            }
            // The flag is written first; from this point on, readers treat the slot as filled.
            _appSettings.AddOrUpdateValue(IsSetKey + $"_{idx}", true);
            _appSettings.AddOrUpdateValue(StreetKey + $"_{idx}", position.Street);
            _appSettings.AddOrUpdateValue(ZipKey + $"_{idx}", position.Zip);
            _appSettings.AddOrUpdateValue(CityKey + $"_{idx}", position.City);
            _appSettings.AddOrUpdateValue(CountryKey + $"_{idx}", position.Country);
            _appSettings.AddOrUpdateValue(LatitudeKey + $"_{idx}", position.Latitude);
            _appSettings.AddOrUpdateValue(LongitudeKey + $"_{idx}", position.Longitude);
            _appSettings.AddOrUpdateValue(DisplayStringKey + $"_{idx}", position.DisplayString);
        }
    }
}
