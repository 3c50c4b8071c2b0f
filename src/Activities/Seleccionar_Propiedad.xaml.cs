/*
 * Lists the signed-in user's properties and opens the main page of the one chosen. Each time the
 * page appears it checks for a connection, registers the user's email for hub notifications, shows
 * a loading popup while the properties fill the list, and hooks the selection handler. The handler
 * is unhooked when the page disappears. A chosen property opens only if its Conjunto is active;
 * otherwise an expiry alert is shown.
 */
using Velvozo.DataAccess;
using Velvozo.DataGlobal;
using Velvozo.DependecyServices;
using Velvozo.Models.CustomModels;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Velvozo.Activities
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Seleccionar_Propiedad : ContentPage
    {
        /// <summary>
        /// One popup instance serves both loading and selection, so each push is paired with a
        /// removal on its path.
        /// </summary>
        private PopUp_Loading loadingPage = new PopUp_Loading();

        public Seleccionar_Propiedad()
        {
            InitializeComponent();

            // The background element is shown only on Android.
            if (Device.OS == TargetPlatform.Android)
            {
                BackGround.IsVisible = true;
            }

        }


        private async Task GetPropiedades()
        {

            bool isConnected = await DataAccess.DataAccess.CheckForInternetConnection();
            if (isConnected)
            {
                DependencyService.Get<IRegistrationHubNotification>().HubNotification(UserDataGlobal.Localusuario.Email);

                await Navigation.PushPopupAsync(loadingPage);
                var res = await DataAccess.DataAccess.GetPropiedades(UserDataGlobal.Localusuario.Id);
                LvItems.ItemsSource = res;
                await Navigation.RemovePopupPageAsync(loadingPage);
            }
            else
            {
                // With no connection, the method calls itself again after the user dismisses the
                // alert, and keeps doing so until a connection is found.
                await DisplayAlert("Atención", "Sin Conexión a internet", "Reintentar");
                GetPropiedades();

            }

            // Removing the handler before adding it keeps a single subscription however often the
            // page reappears.
            LvItems.ItemSelected -= LvItems_ItemSelected;
            LvItems.ItemSelected += LvItems_ItemSelected;          
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            GetPropiedades();            
        }

        private async void LvItems_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if(e.SelectedItem != null)
            {
            await Navigation.PushPopupAsync(loadingPage);
            PropiedadComplete bp = (PropiedadComplete)e.SelectedItem;

                if (bp.Conjunto.Activo)
                {
                        // The selection is then cleared so the same row can be picked again.
                        // Clearing it raises ItemSelected with null, which the null check ignores.
                        await Navigation.PushAsync(new Principal(bp.Propiedad.Id));
                        ((ListView)sender).SelectedItem = null;
                        await Navigation.RemovePopupPageAsync(loadingPage); 
                    }
                else
                {
                    await Navigation.RemovePopupPageAsync(loadingPage);
                    await DisplayAlert("Atención", "La licencia para esta propiedad ha expirado, póngase en contacto con el administrador", "Entendido");
                }
            }

            
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // GetPropiedades adds the handler back the next time the page appears.
            LvItems.ItemSelected -= LvItems_ItemSelected;

        }

    }
}
