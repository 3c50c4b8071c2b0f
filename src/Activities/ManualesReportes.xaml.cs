using System;
using Xamarin.Forms;
using Velvozo.DataAccess;
using System.Collections.ObjectModel;
using Velvozo.DataGlobal;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms.Xaml;
using Velvozo.Models;
using System.Threading.Tasks;

namespace Velvozo.Activities
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ManualesReportes : ContentPage
    {
        public ObservableCollection<string> Items { get; set; }

        PopUp_Loading loadingPage = new PopUp_Loading();

        public ManualesReportes()
        {
            InitializeComponent();
            // The returned task is not awaited, so the constructor finishes before the list loads;
            // the load answers its own failures.
            GetArchivosManualesReportes();
        }


        private async Task GetArchivosManualesReportes()
        {

            // With no connection, or when the request fails, the user is alerted and the load is
            // retried after the alert closes, repeating until it succeeds.
            try
            {
                if (await DataAccess.DataAccess.CheckForInternetConnection())
                {
                    await Navigation.PushPopupAsync(loadingPage, true);

                    // Needs a selected property; the complex id comes from the globally selected
                    // property.
                    var getArchivos = await DataAccess.DataAccess.GetArchivosManualesReportes(UserDataGlobal.PropiedadSelComplete.Conjunto .Id);

                    LvItems.ItemsSource = getArchivos;

                    await Navigation.RemovePopupPageAsync(loadingPage, true);
                }
                else
                {
                   await DisplayAlert("Atención", "Sin Conexión a internet", "Reintentar");
                   GetArchivosManualesReportes();
                }
            }
            catch (Exception)
            {
                await Navigation.RemovePopupPageAsync(loadingPage, true);
                await DisplayAlert("Atención", "Sin Conexión a internet", "Reintentar");
                GetArchivosManualesReportes();
            }
        }



        /// <summary>
        /// Each list item is an ArchivosConjunto; its UrlArchivo must be an absolute URI or the Uri
        /// constructor throws.
        /// </summary>
        async void Handle_ItemTapped(object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;

            var archivo = (ArchivosConjunto)e.Item;
            Device.OpenUri(new System.Uri(archivo.UrlArchivo));

            // Don't retain selections.
            ((ListView)sender).SelectedItem = null;
        }
    }
}
