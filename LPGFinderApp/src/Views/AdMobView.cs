/*
 * A Xamarin.Forms view that holds an ad unit id string. Setting the id raises a property change
 * notification unless the new value is ordinal-equal to the old one.
 */
using System;
using Xamarin.Forms;

namespace LPGFinderApp.Views
{
    public class AdMobView : ContentView
    {
        private string _adUnitId;

        public string AdUnitId
        {
            get { return _adUnitId; }
            set
            {
                if (string.Equals(_adUnitId, value, StringComparison.Ordinal))
                {
                    return;
                }
                _adUnitId = value;
                OnPropertyChanged();
            }
        }
    }
}
