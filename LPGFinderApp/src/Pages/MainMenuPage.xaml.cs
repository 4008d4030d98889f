/*
 * Code-behind that only loads the main menu page's XAML layout.
 */
using Xamarin.Forms;

namespace LPGFinderApp.Pages
{
    public partial class MainMenuPage : ContentPage
    {
        public MainMenuPage()
        {
            InitializeComponent();
        }
    }
}
