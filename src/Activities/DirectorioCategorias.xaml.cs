/*
 * Lists the directory categories for the complex of the selected property and opens a Directorio
 * page for the tapped one. The constructor wires selection and starts the fetch, which shows a
 * loading popup and fills LvItems. On a failed connection check or an exception, it alerts the
 * user and calls itself again, so it keeps retrying until a fetch succeeds.
 */
using Velvozo.DataAccess;
using Velvozo.DataGlobal;
using Velvozo.Models;
using Velvozo.Models.Enums;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Velvozo.Activities
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DirectorioCategorias : ContentPage
	{
        /// <summary>
        /// One popup instance is reused on every attempt, so each push is matched by removing that
        /// same page.
        /// </summary>
        private PopUp_Loading loadingPage = new PopUp_Loading();

        public DirectorioCategorias ()
		{
			InitializeComponent ();
            LvItems.ItemSelected += LvItems_ItemSelected;
            GetCategorias();
        }

        private async void LvItems_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem != null)
            {
                await Navigation.PushAsync(new Directorio(
                    TiposUsuarioDirectorio.Domicilio,
                    (CategoriaDirectorio)e.SelectedItem));

                // Clearing the selection lets the same row be tapped again; this raises
                // ItemSelected with null, which the check above ignores.
                LvItems.SelectedItem = null;
            }
        }

        private async Task GetCategorias()
        {
            try
            {
                if (await DataAccess.DataAccess.CheckForInternetConnection())
                {
                    // The loading popup is removed after the fetch, or before the retry alert when
                    // the call throws.
                    await Navigation.PushPopupAsync(loadingPage);

                    List<CategoriaDirectorio> ListaCategorias = await DataAccess.DataAccess
                        .GetCategoriasDomicilio(UserDataGlobal.PropiedadSelComplete.Conjunto.Id);

                    this.LvItems.ItemsSource = ListaCategorias;

                    await Navigation.RemovePopupPageAsync(loadingPage);
                }
                else
                {
                    await DisplayAlert("Atención", "Sin Conexión a internet", "Reintentar");
                    // Retries once the alert is dismissed; the connection check runs again, so
                    // this repeats while offline.
                    GetCategorias();
                }
            }
            catch (Exception)
            {
                await Navigation.RemovePopupPageAsync(loadingPage);
                await DisplayAlert("Atención", "Sin Conexión a internet", "Reintentar");
                GetCategorias();
            }
            
        }
    }
}
