/*
 * Popup-plugin version of the generic list picker. The invoker kind selects which model type a
 * JSON array is deserialized into for the ListView, and the same kind decides which page instance
 * receives a tapped row. Besides the complaint and ad-creation targets, it also supports the
 * billboard category filter, sending that choice to Cartelera. Both a selection and the close
 * handler remove it with PopPopupAsync, not a modal pop.
 */
using System;
using System.Collections.Generic;

using System.Collections.ObjectModel;

using Velvozo.Models.Enums;

using Newtonsoft.Json;

using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Extensions;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Velvozo.Models;
using Velvozo.Models.CustomModels;

namespace Velvozo.Activities
{
    public partial class PopUp_GenericList_V2 : PopupPage
    {
        public ObservableCollection<string> Items { get; set; }

        /// <summary>
        /// Shared between the constructor and Handle_ItemTapped; both switches must use the same
        /// type per invoker.
        /// </summary>
        InvokerPopUpGeneric InvokerClass;

        /// <summary>
        /// Load List Generic of PopUp
        /// </summary>
        /// <param name="Invoker"></param>
        /// <param name="ListGeneric"></param>
        public PopUp_GenericList_V2(InvokerPopUpGeneric Invoker, string ListGeneric)
        {
            InitializeComponent();

            InvokerClass = Invoker;

            // An invoker without a case leaves ItemsSource unset, so the list is empty.
            switch (Invoker)
            {
                case InvokerPopUpGeneric.QRTipo:
                    List<Tipo> ListTipo = JsonConvert.DeserializeObject<List<Tipo>>(ListGeneric);
                    MyListView.ItemsSource = ListTipo;
                    break;

                case InvokerPopUpGeneric.QRTema:
                    List<Tema> ListTema = JsonConvert.DeserializeObject<List<Tema>>(ListGeneric);
                    MyListView.ItemsSource = ListTema;
                    break;

                case InvokerPopUpGeneric.QRTorreBloque:
                    List<Bloques> ListBloques = JsonConvert.DeserializeObject<List<Bloques>>(ListGeneric);
                    MyListView.ItemsSource = ListBloques;
                    break;

                case InvokerPopUpGeneric.QRPiso:
                    List<Pisos> ListPisos = JsonConvert.DeserializeObject<List<Pisos>>(ListGeneric);
                    MyListView.ItemsSource = ListPisos;
                    break;

                case InvokerPopUpGeneric.CategoriaAnuncio:
                    List<CategoriaAnuncios> ListCategorianuncios = JsonConvert.DeserializeObject<List<CategoriaAnuncios>>(ListGeneric);
                    MyListView.ItemsSource = ListCategorianuncios;
                    break;

                // Same model type as CategoriaAnuncio; only the receiver of the tap differs.
                case InvokerPopUpGeneric.FiltroCategoriasAnuncio:
                    List<CategoriaAnuncios> ListCategoriaAnuncios = JsonConvert.DeserializeObject<List<CategoriaAnuncios>>(ListGeneric);
                    MyListView.ItemsSource = ListCategoriaAnuncios;
                    break;

            }
        }

        /// <summary>
        /// Event to select Item
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Taps without an item are ignored and leave the popup open.
            if (e.Item == null)
                return;

            // Casts mirror the constructor's deserialized types; a mismatch would throw
            // InvalidCastException.
            switch (InvokerClass)
            {
                case InvokerPopUpGeneric.QRTipo:
                    CrearQuejaSolicitud.Instance.SelectTipo((Tipo)e.Item);

                    break;

                case InvokerPopUpGeneric.QRTema:

                    CrearQuejaSolicitud.Instance.SelectTema((Tema)e.Item);
                    break;

                case InvokerPopUpGeneric.QRTorreBloque:

                    CrearQuejaSolicitud.Instance.SelectBloques((Bloques)e.Item);
                    break;

                case InvokerPopUpGeneric.QRPiso:

                    CrearQuejaSolicitud.Instance.SelectPiso((Pisos)e.Item);
                    break;

                case InvokerPopUpGeneric.CategoriaAnuncio:

                    CrearAnuncio.Instance.SelectCategoria((CategoriaAnuncios)e.Item);
                    break;

                case InvokerPopUpGeneric.FiltroCategoriasAnuncio:

                    // Filter picks go to the Cartelera instance instead of CrearAnuncio.
                    Cartelera.Instance.CategoriaSeleccionada((CategoriaAnuncios)e.Item);
                    break;
            }

            ((ListView)sender).SelectedItem = null;

            // Removed through the popup stack because this page is a PopupPage, the same way
            // OnClose does it.
            await Navigation.PopPopupAsync();
        }

        /// <summary>
        /// Closes without selecting anything, so no receiving page's setter is called.
        /// </summary>
        async void OnClose(object sender, EventArgs e)
        {
            await Navigation.PopPopupAsync();
        }
    }
}
