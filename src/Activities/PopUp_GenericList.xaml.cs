/*
 * Modal list page that deserializes a JSON array into the model type chosen by the invoker kind
 * and shows it in a ListView. A tapped row is cast back to that same type and passed to the
 * matching setter on the CrearQuejaSolicitud or CrearAnuncio instance, then the modal is popped.
 * The invoker stored at construction drives both switches, so each case must use the same type in
 * both, or the cast throws.
 */
using System;
using System.Collections.Generic;

using System.Collections.ObjectModel;

using Velvozo.Models.Enums;

using Newtonsoft.Json;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Velvozo.Models;
using Velvozo.Models.CustomModels;

namespace Velvozo.Activities
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUp_GenericList : ContentPage
    {
        public ObservableCollection<string> Items { get; set; }

        /// <summary>
        /// Set once in the constructor and read by Handle_ItemTapped to choose the cast and the
        /// receiving page.
        /// </summary>
        InvokerPopUpGeneric InvokerClass;

        /// <summary>
        /// Load List Generic of PopUp
        /// </summary>
        /// <param name="Invoker"></param>
        /// <param name="ListGeneric"></param>
        public PopUp_GenericList(InvokerPopUpGeneric Invoker, string ListGeneric)
        {
            InitializeComponent();

            InvokerClass = Invoker;

            // ListGeneric must be a JSON array of the type picked here; an invoker with no case
            // leaves the list without items.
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
            }
        }

        /// <summary>
        /// Event to select Item
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Guards against taps that carry no item, so no setter receives null.
            if (e.Item == null)
                return;

            // Each case casts to the type deserialized for the same invoker in the constructor.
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
            }

            ((ListView)sender).SelectedItem = null;

            // The selection is cleared just before this so the row doesn't stay highlighted, then
            // this modal page is popped.
            await Navigation.PopModalAsync();
        }
    }
}
