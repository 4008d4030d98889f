/*
 * Code-behind that only loads the update station page's XAML layout.
 */
using Xamarin.Forms;

namespace LPGFinderApp.Pages
{
    public partial class UpdateStationPage : ContentPage
    {
        public UpdateStationPage()
        {
            InitializeComponent();
        }
    }
}
