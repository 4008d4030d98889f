/*
 * Code-behind that only loads the disclaimer page's XAML layout.
 */
using Xamarin.Forms;

namespace LPGFinderApp.Pages
{
    public partial class DisclaimerPage : ContentPage
    {
        public DisclaimerPage()
        {
            InitializeComponent();
        }
    }
}
