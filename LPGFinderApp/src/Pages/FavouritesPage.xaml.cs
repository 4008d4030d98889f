using LPGFinderApp.PageModels;
using Xamarin.Forms;

namespace LPGFinderApp.Pages
{
    public partial class FavouritesPage : ContentPage
    {
        public FavouritesPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A selected row opens its station: the list is handed to the command.
        /// </summary>
        private void OnStationSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem != null)
            {
                ((FavouritesPageModel)BindingContext).GotoDetailsPageCommand.Execute(sender);
            }
        }
    }
}
