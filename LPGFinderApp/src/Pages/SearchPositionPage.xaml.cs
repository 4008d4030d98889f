/*
 * Code-behind that only loads the position search page's XAML layout.
 */
using Xamarin.Forms;

namespace LPGFinderApp.Pages
{
    public partial class SearchPositionPage : ContentPage
    {
        public SearchPositionPage()
        {
            InitializeComponent();
        }
    }
}
