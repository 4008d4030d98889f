using System;
using System.ComponentModel;
using System.Diagnostics;
using LPGFinderApp.Models;

namespace LPGFinderApp.ViewModels
{
    /// <summary>
    /// PositionByAddressViewModel class holding a position described by its address
    /// </summary>
    public class PositionByAddressViewModel : IPositionViewModel, INotifyPropertyChanged
    {
        private string _street;
        private string _zip;
        private string _city;
        private string _country;
        private double _latitude;
        private double _longitude;
        private string _displayString;

        /// <summary>
        /// Initializes a new instance of the <see cref="PositionByAddressViewModel" /> class.
        /// </summary>
        public PositionByAddressViewModel()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PositionByAddressViewModel" /> class.
        /// </summary>
        /// <param name="position">IPosition object</param>
        public PositionByAddressViewModel(IPosition position)
        {
            // Each setter raises PropertyChanged here, but no handler can be attached yet, so only
            // the debug log sees it. A null position throws here.
            Street = position.Street;
            Zip = position.Zip;
            City = position.City;
            Country = position.Country;
            // Must run after Street, Zip, City and Country are set, because it reads them back.
            // Null parts format as empty and Trim strips only the ends: "A", "", "C", "" gives "A
            // C" with a double inner space.
            DisplayString = string.IsNullOrEmpty(position.DisplayString) ? string.Format("{0} {1} {2} {3}", Street, Zip, City, Country).Trim() : position.DisplayString;
            Latitude = position.Latitude;
            Longitude = position.Longitude;
        }

        /// <summary>
        /// Gets / Sets the Street
        /// </summary>
        /// <value>String</value>
        public string Street
        {
            get => _street;
            set
            {
                // Ordinal, case-sensitive comparison where null equals null, so an unchanged value
                // raises no event and a case-only change does.
                if (string.Equals(_street, value))
                {
                    return;
                }
                _street = value;
                OnPropertyChanged(nameof(Street));
            }
        }

        /// <summary>
        /// Gets / Sets the Zip
        /// </summary>
        /// <value>String</value>
        public string Zip
        {
            get => _zip;
            set
            {
                if (string.Equals(_zip, value))
                {
                    return;
                }

                _zip = value;
                OnPropertyChanged(nameof(Zip));
            }
        }

        /// <summary>
        /// Gets / Sets the City
        /// </summary>
        /// <value>String</value>
        public string City
        {
            get => _city;
            set
            {
                if (string.Equals(_city, value))
                {
                    return;
                }
                _city = value;
                OnPropertyChanged(nameof(City));
            }
        }

        /// <summary>
        /// Gets / Sets the Country
        /// </summary>
        /// <value>String</value>
        public string Country
        {
            get => _country;
            set
            {
                if (string.Equals(_country, value))
                {
                    return;
                }
                _country = value;
                OnPropertyChanged(nameof(Country));
            }
        }

        /// <summary>
        /// Gets / Sets the Latitude
        /// </summary>
        /// <value>Double</value>
        public double Latitude
        {
            get => _latitude;
            set
            {
                // Exact double comparison: any tiny difference raises the event, and NaN never
                // equals itself, so assigning NaN raises it every time.
                if (_latitude == value)
                {
                    return;
                }
                _latitude = value;
                OnPropertyChanged(nameof(Latitude));
            }
        }

        /// <summary>
        /// Gets / Sets the longitude
        /// </summary>
        /// <value>Double</value>
        public double Longitude
        {
            get => _longitude;
            set
            {
                if (_longitude == value)
                {
                    return;
                }
                _longitude = value;
                OnPropertyChanged(nameof(Longitude));
            }
        }

        /// <summary>
        /// Gets / Sets the DisplayString
        /// </summary>
        /// <value>String</value>
        public string DisplayString
        {
            get => _displayString;
            set
            {
                if (string.Equals(_displayString, value))
                {
                    return;
                }
                _displayString = value;
                OnPropertyChanged(nameof(DisplayString));
            }
        }

        /// <summary>
        /// Applies to the event's backing field, so subscribers are left out when the object is
        /// serialized.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Event to be called on updating data.
        /// </summary>
        /// <param name="propertyName">The property name</param>
        /// <remarks>
        /// This Event will be raised when data is updated.
        /// </remarks>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is read once, so an unsubscribe after this read cannot turn the call
            // into a null dereference.
            var handler = PropertyChanged;
            var args = new PropertyChangedEventArgs(propertyName);
            // Logs even when nobody subscribes; ToString gives the category.
            Debug.WriteLine(@"OnPropertyChanged - propertyName = " + propertyName, this.ToString());
            handler?.Invoke(this, args);
        }
    }
}
