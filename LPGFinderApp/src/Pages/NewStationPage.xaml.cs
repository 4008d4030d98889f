/*
 * Code-behind that only loads the new station page's XAML layout.
 */
using Xamarin.Forms;

namespace LPGFinderApp.Pages
{
    public partial class NewStationPage : ContentPage
    {
        public NewStationPage()
        {
            InitializeComponent();
        }
    }
}
