/*
 * A page that shows directory entries for the complex of the selected property, either the whole
 * directory or the entries of one category, and dials an entry's phone number when it is tapped.
 * The constructor picks the loader from the invoker kind. Each loader checks the connection, shows
 * a shared loading popup while it fetches, binds the list and removes the popup. With no
 * connection, or on any exception, it shows an alert and calls itself again.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Extensions;
using Velvozo.Helpers;
using Plugin.Messaging;
using Velvozo.DataAccess;
using Velvozo.DataGlobal;
using Velvozo.Models;

using Velvozo.Models.Enums;

namespace Velvozo.Activities
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Directorio : ContentPage
    {
        /// <summary>
        /// One popup instance is shared by both loaders, which push it before a fetch and remove it
        /// afterwards.
        /// </summary>
        PopUp_Loading loadingPage = new PopUp_Loading();
        public Directorio(TiposUsuarioDirectorio Invoker, CategoriaDirectorio Categoria)
        {
            InitializeComponent();
            // The category argument is read only in the Domicilio case. BindingContext gets a
            // plain string, either "Directorio" or the category's name.
            switch (Invoker)
            {
                case TiposUsuarioDirectorio.Directorio:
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

            // The loaders above are called without await, so the constructor returns before any
            // data arrives.
            LvItems.ItemSelected += LvItems_ItemSelected;
        }

        void LvItems_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {

            if (e.SelectedItem != null)
            {
                // The cast relies on the list holding Models.Directorio items, which is what both
                // loaders bind.
                var telefono = ((Velvozo.Models.Directorio)e.SelectedItem).Telefono;
                var phoneDialer = CrossMessaging.Current.PhoneDialer;
                if (phoneDialer.CanMakePhoneCall)
                {
                    phoneDialer.MakePhoneCall(telefono);
                }
                // Clearing the selection lets the same entry be tapped again. The null selection
                // this raises is ignored by the check above.
                LvItems.SelectedItem = null;
            }
        }

        async Task GetDirectorio()
        {
            try
            {
                if (await DataAccess.DataAccess.CheckForInternetConnection())
                {
                    await Navigation.PushPopupAsync(loadingPage);
                    // This reads UserDataGlobal.PropiedadSelComplete, which has to be set before
                    // the page opens.
                    List<Velvozo.Models.Directorio> dir = await DataAccess.DataAccess.GetDirectorio(UserDataGlobal.PropiedadSelComplete.Conjunto.Id);
                    LvItems.ItemsSource = dir;
                    await Navigation.RemovePopupPageAsync(loadingPage);
                }
                else
                {
                    await DisplayAlert("Atención", "Sin Conexión a internet", "Reintentar");
                    // The retry runs once the alert is dismissed and repeats for as long as the
                    // connection check fails.
                    GetDirectorio();
                }
            }
            catch (Exception)
            {
                await Navigation.RemovePopupPageAsync(loadingPage);
                await DisplayAlert("Atención", "Sin Conexión a internet", "Reintentar");
                GetDirectorio();
            }
        }

        async Task GetDirectCat(long IdCategoria)
        {
            try
            {
                if (await DataAccess.DataAccess.CheckForInternetConnection())
                {
                    await Navigation.PushPopupAsync(loadingPage);
                    // The same as the general directory fetch, but narrowed to the given category
                    // id.
                    List<Velvozo.Models.Directorio> dir = await DataAccess.DataAccess.GetDomicilio(UserDataGlobal.PropiedadSelComplete.Conjunto.Id, IdCategoria);
                
                    LvItems.ItemsSource = dir;
                    await Navigation.RemovePopupPageAsync(loadingPage);
                }
                else
                {
                    await DisplayAlert("Atención", "Sin Conexión a internet", "Reintentar");
                    GetDirectCat(IdCategoria);
                }
            }
            catch (Exception)
            {
                await Navigation.RemovePopupPageAsync(loadingPage);
                await DisplayAlert("Atención", "Sin Conexión a internet", "Reintentar");
                GetDirectCat(IdCategoria);
            }
        }
    }
}
