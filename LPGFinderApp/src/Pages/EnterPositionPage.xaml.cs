/*
 * Code-behind that only loads the position entry page's XAML layout.
 */
using Xamarin.Forms;

namespace LPGFinderApp.Pages
{
    public partial class EnterPositionPage : ContentPage
    {
        public EnterPositionPage()
        {
            InitializeComponent();
        }
    }
}
