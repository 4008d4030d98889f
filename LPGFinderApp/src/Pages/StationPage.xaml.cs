/*
 * Code-behind that only loads the station page's XAML layout.
 */
using Xamarin.Forms;

namespace LPGFinderApp.Pages
{
    public partial class StationPage : ContentPage
    {
        public StationPage()
        {
            InitializeComponent();
        }
    }
}
