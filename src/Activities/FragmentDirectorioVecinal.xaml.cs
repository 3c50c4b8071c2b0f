/*
 * Shows a neighbourhood directory for the selected property's complex. The constructor loads the
 * full list into LvItems behind a loading popup, and the search bar fetches a filtered list from
 * the server on each text change or search press. Tapping an entry dials its Celular number when
 * the device can place calls. When there is no connection, or loading throws, an alert is shown
 * and the full list is requested again once it is dismissed.
 */
using Velvozo.DataAccess;
using Velvozo.DataGlobal;
using Velvozo.Helpers;
using Velvozo.Models;
using Velvozo.Models.CustomModels;
using Newtonsoft.Json;
using Plugin.Messaging;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Velvozo.Activities
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FragmentDirectorioVecinal : ContentPage
    {
        /// <summary>
        /// GetDirectorio pushes and removes this same popup instance.
        /// </summary>
        PopUp_Loading loadingPage = new PopUp_Loading();
        
        public FragmentDirectorioVecinal()
        {
            InitializeComponent();
            // Not awaited, so the constructor returns before the list arrives, and failures are
            // handled inside GetDirectorio.
            GetDirectorio();

            LvItems.ItemSelected += LvItems_ItemSelected;
            BuscadorItm.TextChanged += BuscadorItm_TextChanged;
            BuscadorItm.SearchButtonPressed += BuscadorItm_SearchButtonPressed;
        }

        private void BuscadorItm_SearchButtonPressed(object sender, EventArgs e)
        {
            BuscarVecinosFiltro();
        }

        private void BuscadorItm_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Each keystroke starts a separate filtered request with no cancellation; only the
            // reply for the text still in the box sets the list.
            BuscarVecinosFiltro();
        }

        public async void BuscarVecinosFiltro()
        {
            if (await DataAccess.DataAccess.CheckForInternetConnection())
            {
                // The text is captured before the request so the reply can be matched against the
                // box afterwards.
                var Busqueda = BuscadorItm.Text;
                List<DirectorioVecinal> directorio = await DataAccess.DataAccess.GetDirectorioVecinosFiltro(UserDataGlobal.PropiedadSelComplete.Conjunto.Id, Busqueda);
                // Example: typing "a" then "ab" sends two requests; if the "a" reply arrives while
                // the box shows "ab", it is dropped.
                if (Busqueda == BuscadorItm.Text)
                    LvItems.ItemsSource = directorio;
            }
            else
            {
                await DisplayAlert("Atención", "Sin Conexión a internet", "Reintentar");
                // Falls back to the unfiltered list, which repeats the alert and retry until a
                // connection is found.
                GetDirectorio();
            }
        }

        private void LvItems_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem != null)
            {
                if (!string.IsNullOrEmpty(((DirectorioVecinal)e.SelectedItem).Celular))
                {
                    var phoneCallTask = CrossMessaging.Current.PhoneDialer;
                    if (phoneCallTask.CanMakePhoneCall)
                    {
                        phoneCallTask.MakePhoneCall(((DirectorioVecinal)e.SelectedItem).Celular);
                    }
                }

                // Clearing the selection lets the same row be tapped again; the handler then runs
                // with null, which the check above skips.
                LvItems.SelectedItem = null;
            }
        }

        private async Task GetDirectorio()
        {
            try
            {
                if (await DataAccess.DataAccess.CheckForInternetConnection())
                {
                    // The loading popup stays up until the list is filled, or until the request
                    // fails.
                    await Navigation.PushPopupAsync(loadingPage);
                    List<DirectorioVecinal> directorio = await DataAccess.DataAccess.GetDirectorioVecinos(UserDataGlobal.PropiedadSelComplete.Conjunto.Id);
                    LvItems.ItemsSource = directorio;
                    await Navigation.RemovePopupPageAsync(loadingPage);
                }
                else
                {
                    await DisplayAlert("Atención", "Sin Conexión a internet", "Reintentar");
                    GetDirectorio();
                }
            }
            catch (Exception)
            {
                // Removes the popup so a failed request doesn't leave the page covered, then
                // retries like the offline branch.
                await Navigation.RemovePopupPageAsync(loadingPage);
                await DisplayAlert("Atención", "Sin Conexión a internet", "Reintentar");
                GetDirectorio();
            }
        }
    }
}
