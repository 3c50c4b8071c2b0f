/*
 * Shows the announcements board for the complex of the currently selected property, loading the
 * categories and the posts together behind a shared loading popup each time the page appears.
 * Tapping the category label opens a generic list popup that is given the categories as JSON.
 * CategoriaSeleccionada is public and reachable through the static Instance; it closes that popup
 * and reloads the list, either unfiltered or for one category. Selecting a row or pressing its
 * call button asks for confirmation and dials the post's contact number. The comments button
 * pushes a page for that post, and the toolbar add icon opens a modal for creating a new post.
 */
using Velvozo.DataGlobal;
using Velvozo.Helpers;
using Velvozo.Models;
using Velvozo.Models.CustomModels;
using Velvozo.Models.Enums;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Plugin.Messaging;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Velvozo.Activities
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Cartelera : ContentPage
    {
        /// <summary>
        /// One loading popup object is reused for every load, and each push is paired with a
        /// RemovePopupPageAsync of that same object.
        /// </summary>
        PopUp_Loading loadingPage = new PopUp_Loading();
        List<CategoriaAnuncios> CategoriaAnuncios;
        /// <summary>
        /// Keeps the latest category popup so that CategoriaSeleccionada can remove it.
        /// </summary>
        PopUp_GenericList_V2 pagePopUpCategorias;
        /// <summary>
        /// Set to the most recently constructed page, so code outside the page can reach it.
        /// </summary>
        public static Cartelera Instance
        {
            get;
            set;
        }

        public Cartelera()
        {
            InitializeComponent();
            Instance = this;
            TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
            var CrearAvisoItem = new ToolbarItem()
            {

                Icon = "ic_add_white.png",
                Command = new Command(IconTab),
            };
            ToolbarItems.Add(CrearAvisoItem);

            // A Label has no built-in tap event, so the recognizer supplies one.
            TxtCategorias.GestureRecognizers.Add(tapGestureRecognizer);
            tapGestureRecognizer.Tapped += TapGestureRecognizerCategorias_Tapped;
            LvItems.ItemSelected += LvItems_ItemSelected;

        }

        private async void LvItems_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Setting SelectedItem to null raises ItemSelected again with a null item. This check
            // makes that second call do nothing but the final reset.
            if (e.SelectedItem != null)
            {
                AnuncioCategoria ItemSelected = (AnuncioCategoria)e.SelectedItem;
                // Rows without a contact number only get their selection cleared.
                if (!string.IsNullOrEmpty(ItemSelected.CelularContacto))
                {
                    var answer = await DisplayAlert("Atención", "Llamaras al telefono de contacto del anuncio " + ItemSelected.Titulo, "Llamar", "Cancelar");
                    if (answer)
                    {
                        var phoneDialer = CrossMessaging.Current.PhoneDialer;
                        // On a device that cannot place calls, the dialog is still shown but
                        // nothing is dialed.
                        if (phoneDialer.CanMakePhoneCall)
                            phoneDialer.MakePhoneCall(ItemSelected.CelularContacto);

                        LvItems.SelectedItem = null;
                    }
                    LvItems.SelectedItem = null;
                }

            }
            // ItemSelected fires only when the selection changes, so clearing it lets the same row
            // be chosen again.
            LvItems.SelectedItem = null;
        }

        /// <summary>
        /// When there is no connection, or when any exception occurs, the user is alerted with a
        /// single "Reintentar" button. The method then calls itself, so it keeps retrying until a
        /// load succeeds.
        /// </summary>
        public async void GetCategoriasYCartelera()
        {
            try
            {
                if (await DataAccess.DataAccess.CheckForInternetConnection())
                {
                    await Navigation.PushPopupAsync(loadingPage, true);
                    CategoriaAnuncios = await DataAccess.DataAccess.GetCategoriasAnuncios();
                    // CategoriaSeleccionada treats this synthetic Id 0 entry as "show everything".
                    CategoriaAnuncios.Add(new CategoriaAnuncios()
                    {
                        Id = 0,
                        Nombre = "Todo"
                    });
                    // Posts are keyed by the complex Id of the selected property. The categories
                    // fetched above do not filter this list.
                    var Publicaciones = await DataAccess.DataAccess.GetCartelera(UserDataGlobal.PropiedadSelComplete.Conjunto.Id);
                    LvItems.ItemsSource = Publicaciones;
                    TxtCategorias.Text = "Filtrar por categorias";
                    await Navigation.RemovePopupPageAsync(loadingPage, true);
                }
                else
                {
                    await DisplayAlert("Atención", "Sin Conexión a internet", "Reintentar");
                    GetCategoriasYCartelera();
                }

            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
                // Closes the loading popup before retrying, because the retry pushes it again.
                await Navigation.RemovePopupPageAsync(loadingPage, true);
                await DisplayAlert("Atención", "Sin Conexión a internet", "Reintentar");
                GetCategoriasYCartelera();
            }

        }

        /// <summary>
        /// Chooses the data source from the category Id. An Id of 0 reloads the full board and sets
        /// the label to "Cartelera". Any other Id, for example 3, fetches only that category's
        /// posts and puts the category name in the label.
        /// </summary>
        public async void CategoriaSeleccionada(CategoriaAnuncios Categoria)
        {
            await Navigation.RemovePopupPageAsync(pagePopUpCategorias, true);
            try
            {
                if (Categoria.Id == 0)
                {
                    await Navigation.PushPopupAsync(loadingPage, true);
                    var Publicaciones = await DataAccess.DataAccess.GetCartelera(UserDataGlobal.PropiedadSelComplete.Conjunto.Id);
                    LvItems.ItemsSource = Publicaciones;
                    TxtCategorias.Text = "Cartelera";
                    await Navigation.RemovePopupPageAsync(loadingPage, true);
                }
                else
                {
                    // The label shows the chosen name even if the load that follows fails.
                    TxtCategorias.Text = Categoria.Nombre;
                    await Navigation.PushPopupAsync(loadingPage, true);
                    var Publicaciones = await DataAccess.DataAccess.GetCarteleraCategoria(UserDataGlobal.PropiedadSelComplete.Conjunto.Id, Categoria.Id);
                    LvItems.ItemsSource = Publicaciones;
                    await Navigation.RemovePopupPageAsync(loadingPage, true);
                }
            }
            catch (Exception)
            {
                await Navigation.RemovePopupPageAsync(loadingPage, true);
                await DisplayAlert("Atención", "Sin Conexión a internet", "Entendido");
            }

        }

        async void TapGestureRecognizerCategorias_Tapped(object sender, EventArgs e)
        {
            // The categories are passed to the popup as a JSON string, tagged with
            // FiltroCategoriasAnuncio.
            pagePopUpCategorias = new PopUp_GenericList_V2(InvokerPopUpGeneric.FiltroCategoriasAnuncio, JsonConvert.SerializeObject(CategoriaAnuncios));
            await Navigation.PushPopupAsync(pagePopUpCategorias, true);
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Reloading here refreshes the whole board, and resets the category filter, after
            // returning from the comments page or the new-post modal.
            GetCategoriasYCartelera();
        }

        private async void OnCellClickedLlamar(object sender, EventArgs e)
        {
            var button = (Button)sender;
            // CommandParameter is serialized and then deserialized, which turns the object bound
            // to the cell into a separate AnuncioCategoria instance.
            AnuncioCategoria PubSelected = JsonConvert.DeserializeObject<AnuncioCategoria>(JsonConvert.SerializeObject(button.CommandParameter));
            if (!string.IsNullOrEmpty(PubSelected.CelularContacto))
            {
                var answer = await DisplayAlert("Atención", "Llamaras al telefono de contacto del anuncio " + PubSelected.Titulo, "Llamar", "Cancelar");
                if (answer)
                {
                    var phoneDialer = CrossMessaging.Current.PhoneDialer;
                    if (phoneDialer.CanMakePhoneCall)
                        phoneDialer.MakePhoneCall(PubSelected.CelularContacto);

                    LvItems.SelectedItem = null;
                }
                LvItems.SelectedItem = null;
            }
        }

        private async void OnCellClickedComentarios(object sender, EventArgs e)
        {
            var button = (Button)sender;
            // The comments page receives that JSON-made copy of the post, not the bound item
            // itself.
            AnuncioCategoria PubSelected = JsonConvert.DeserializeObject<AnuncioCategoria>(JsonConvert.SerializeObject(button.CommandParameter));
            await Navigation.PushAsync(new ComentariosPublicacion(PubSelected));
        }

        /// <summary>
        /// Command target of the toolbar add item. When the modal closes, OnAppearing reloads the
        /// board.
        /// </summary>
        private async void IconTab(object obj)
        {
            await Navigation.PushModalAsync(new CrearAnuncio());
        }
    }
}
