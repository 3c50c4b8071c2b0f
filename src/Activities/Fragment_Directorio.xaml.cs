/*
 * Shows a contact list for the selected property's complex and dials the phone number of a tapped
 * entry. The constructor picks the loader and banner from the invoker type, then wires the list
 * and search events. The loaders show a shared loading popup while they fetch. When the connection
 * check fails or an exception is thrown, they show an alert and call themselves again. Search text
 * replaces the list with filtered results for the same complex.
 */
using System;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Messaging;
using Velvozo.DataAccess;
using Velvozo.Models.Enums;
using Velvozo.Models;
using Velvozo.Helpers;
using Velvozo.DataGlobal;

namespace Velvozo.Activities
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Fragment_Directorio : ContentPage
    {
        /// <summary>
        /// One popup instance is shared by both loaders, which push it before the fetch and remove
        /// it afterwards.
        /// </summary>
        PopUp_Loading loadingPage = new PopUp_Loading();

        public Fragment_Directorio(TiposUsuarioDirectorio Invoker, CategoriaDirectorio Categoria)
        {
            InitializeComponent();
            // Any other invoker value leaves the list empty and the banner unset. The binding
            // context is only a string: the fixed label or the category name.
            switch (Invoker)
            {
                case TiposUsuarioDirectorio.Directorio:            
					// A constructor cannot await, so the load runs on while the constructor
					// finishes, and the list fills in later.
					GetDirectorio();
					BindingContext = "Directorio";
                    BannerHeader.Source = "ImgDirectorio.jpg";
                    break;
                case TiposUsuarioDirectorio.Domicilio:
                    BindingContext = Categoria.Nombre;
                    GetDirectCat(Categoria.Id);
                    BannerHeader.Source = "ImgDomicilios.jpg";
                    break;
            }

            LvItems.ItemSelected += LvItems_ItemSelected;
            BuscadorItm.TextChanged += BuscadorItm_TextChanged;
            BuscadorItm.SearchButtonPressed += BuscadorItm_SearchButtonPressed;
        }

        private void BuscadorItm_SearchButtonPressed(object sender, EventArgs e)
        {
            BuscarDirectorioAdministrativo();
        }

        private void BuscadorItm_TextChanged(object sender, TextChangedEventArgs e)
        {
            BuscarDirectorioAdministrativo();
        }

        /// <summary>
        /// Runs on every keystroke and on the search button, so several filter requests can be in
        /// flight; only the reply for the text still in the box sets the list.
        /// </summary>
        public async void BuscarDirectorioAdministrativo()
        {

            if (await DataAccess.DataAccess.CheckForInternetConnection())
            {
                var Busqueda = BuscadorItm.Text;
                var item = await DataAccess.DataAccess.GetDirectorioAdministrativoFiltro(UserDataGlobal.PropiedadSelComplete.Conjunto.Id, Busqueda);
                if (Busqueda == BuscadorItm.Text)
                    LvItems.ItemsSource = item;
            }
            else
            {
                await DisplayAlert("Atención", "Sin Conexión a internet", "Reintentar");
                // On no connection this reloads the unfiltered directory, whichever invoker opened
                // the page.
                GetDirectorio();
            }
        }

        //Action on List item is selected
        private void LvItems_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection below raises this event again with null, and this check skips
            // that second call.
            if (e.SelectedItem != null){

                var TaskCall = CrossMessaging.Current.PhoneDialer;

                // On a device that cannot place calls, the tap only clears the selection.
                if (TaskCall.CanMakePhoneCall)
                {
                    // The cast expects every item to be a Directorio, whichever loader filled the
                    // list.
                    TaskCall.MakePhoneCall(((Velvozo.Models.Directorio)e.SelectedItem).Telefono);
                }

                // Resetting the selection lets the same row be tapped again.
                LvItems.SelectedItem = null;
            }
        }

		private async Task GetDirectorio()
		{
			try
			{
				if (await DataAccess.DataAccess.CheckForInternetConnection())
				{
					// Display Pop
					await Navigation.PushPopupAsync(loadingPage);

					var item = await DataAccess.DataAccess.GetDirectorio(UserDataGlobal.PropiedadSelComplete.Conjunto.Id);
					LvItems.ItemsSource = item;

					// Remove Popup
					await Navigation.RemovePopupPageAsync(loadingPage);
				}
				else
				{
					await DisplayAlert("Atención", "Sin Conexión a internet", "Reintentar");
					// The retry is not awaited. Each failed attempt waits for the alert to be
					// dismissed and then starts another attempt, repeating until a check succeeds.
					GetDirectorio();
				}
			}
			catch (Exception)
			{
				// The popup is removed before the alert, then the page retries as in the offline
				// branch.
				await Navigation.RemovePopupPageAsync(loadingPage);
				await DisplayAlert("Atención", "Sin Conexión a internet", "Reintentar");
				GetDirectorio();
			}
        }

        private async Task GetDirectCat(long IdCategoria)
        {
            try
            {
                if (await DataAccess.DataAccess.CheckForInternetConnection())
                {
                    // Display Pop
                    await Navigation.PushPopupAsync(loadingPage);

                    var item = await DataAccess.DataAccess.GetDomicilio(UserDataGlobal.PropiedadSelComplete.Conjunto.Id, IdCategoria);
                    LvItems.ItemsSource = item;

                    // Remove Popup
                    await Navigation.RemovePopupPageAsync(loadingPage);
                }
                else
                {
                    await DisplayAlert("Atención", "Sin Conexión a internet", "Reintentar");
                    // This retries the same category id, with the same alert-then-retry cycle as
                    // the directory loader.
                    GetDirectCat(IdCategoria);
                }
            }
            catch (Exception)
            {
                await Navigation.RemovePopupPageAsync(loadingPage);
                await DisplayAlert("Atención", "Sin Conexión a internet", "Reintentar");
                // After an exception the popup is removed and the same category load is started
                // again.
                GetDirectCat(IdCategoria);
            }
        }
    }
}
