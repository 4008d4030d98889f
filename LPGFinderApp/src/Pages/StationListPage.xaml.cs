using LPGFinderApp.PageModels;
using Xamarin.Forms;

namespace LPGFinderApp.Pages
{
    public partial class StationListPage : ContentPage
    {
        public StationListPage()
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
                ((StationListPageModel)BindingContext).GotoDetailsPageCommand.Execute(sender);
            }
        }
    }
}
