using System;
using System.ComponentModel;
using System.Diagnostics;

namespace LPGFinderApp.ViewModels
{
    /// <summary>
    /// NewStationViewModel class for the page to create new Stations
    /// </summary>
    public class NewStationViewModel : INotifyPropertyChanged
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="NewStationViewModel" /> class.
        /// </summary>
        public NewStationViewModel()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Keeps subscribers out of serialization by marking the event's backing field.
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
            // Reading the handler once keeps a concurrent unsubscribe from causing a null call;
            // the log line runs even without subscribers.
            var handler = PropertyChanged;
            var args = new PropertyChangedEventArgs(propertyName);
            Debug.WriteLine(@"OnPropertyChanged - propertyName = " + propertyName, ToString());
            handler?.Invoke(this, args);
        } 
        #endregion
    }
}
