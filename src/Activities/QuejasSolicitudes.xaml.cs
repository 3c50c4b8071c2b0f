/*
 * Shows the list of complaints and requests for the globally selected property, reloading it each
 * time the page appears, with a loading popup while fetching. A toolbar add button opens the
 * creation form modally, and the static instance lets other code show a confirmation popup and
 * then refresh the list.
 */
using Velvozo.DataGlobal;
using Velvozo.Models;
using Rg.Plugins.Popup.Extensions;
using Velvozo.DataAccess;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Velvozo.Activities
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuejasSolicitudes : ContentPage
    {
        /// <summary>
        /// Set by the constructor to the most recently built page.
        /// </summary>
        public static QuejasSolicitudes Instance { get; set; }
        /// <summary>
        /// One popup object, pushed before each fetch and removed after it.
        /// </summary>
        private PopUp_Loading loadingPage = new PopUp_Loading();
        public QuejasSolicitudes()
        {
            InitializeComponent();
            Instance = this;
            ToolbarItem CrearQuejaItem = new ToolbarItem();
            CrearQuejaItem.Icon = "ic_add_white.png";
            CrearQuejaItem.Command = new Command(IconTab);
            ToolbarItems.Add(CrearQuejaItem);
        }

        public async void PopUpCreacionDeQueja(QuejasSolicitude QuejasSolicitudes)
        {
            PopUp_QuejaSolicitudCreada popUp = new PopUp_QuejaSolicitudCreada(QuejasSolicitudes);
            await Navigation.PushPopupAsync(popUp);
            // Refreshes the list once the confirmation popup has been pushed.
            GetQuejasSolicitudes();
        }

        private async Task GetQuejasSolicitudes()
        {
            if (await DataAccess.DataAccess.CheckForInternetConnection())
            {
                await Navigation.PushPopupAsync(loadingPage);
                // Requires UserDataGlobal.PropiedadSelComplete to be set before loading.
                var QuejasSolicitudes =await DataAccess.DataAccess.GetQuejas(UserDataGlobal.PropiedadSelComplete.Propiedad.Id);
                LvItems.ItemsSource = QuejasSolicitudes;
                await Navigation.RemovePopupPageAsync(loadingPage);
            }
            else
            {
                await DisplayAlert("Atención", "Sin Conexión a internet", "Reintentar");
                // Offline, this repeats, showing the alert each time, until a connection is found.
                GetQuejasSolicitudes();
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, including return from the creation modal.
            GetQuejasSolicitudes();
        }

        async void IconTab(Object obj)
        {
            await Navigation.PushModalAsync(new CrearQuejaSolicitud());
        }
    }
}
