/*
 * Shows the comments of one selected publication and lets the local user post a new one. The
 * constructor keeps the publication and wires the post button, and each appearance loads its
 * comments by the publication's Id. A successful post reloads the list through the same loader.
 * One popup instance is shared by every load, so each push is paired with a removal of that same
 * object.
 */
using Velvozo.DataAccess;
using Velvozo.DataGlobal;
using Velvozo.Helpers;
using Velvozo.Models;
using Velvozo.Models.CustomModels;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Velvozo.Activities
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ComentariosPublicacion : ContentPage
    {
        AnuncioCategoria PubSelected;
        List<AnuncioComentario> Comentarios;
        PopUp_Loading loadingPage = new PopUp_Loading();
        public ComentariosPublicacion(AnuncioCategoria pubSelected)
        {
            InitializeComponent();
            PubSelected = pubSelected;

            BtnPublicar.Clicked += BtnPublicar_Clicked;
        }

        private async void BtnPublicar_Clicked(object sender, EventArgs e)
        {
            // Null or empty text does nothing, but whitespace-only text is still posted.
            if(!string.IsNullOrEmpty(EdTxtMessage.Text))
            {
                bool result;
                try
                {
                    // The author name is Nombre and Apellido joined by one space, e.g. "A" and "B"
                    // give "A B".
                    result = await DataAccess.DataAccess.AddComentarioAnuncio(new AnuncioComentario()
                    {
                        Comentario = EdTxtMessage.Text,
                        FechaPublicacion = DateTime.Now,
                        IdAnuncio = PubSelected.Id,
                        ImageUser = UserDataGlobal.Localusuario.Imagen,
                        NombreUsuario = UserDataGlobal.Localusuario.Nombre + " " + UserDataGlobal.Localusuario.Apellido

                    });
                }
                catch (Exception)
                {
                    // Any thrown exception is handled the same as a false result from the call.
                    result = false;
                }
                // The editor is cleared and the list reloaded only when the post succeeds. On
                // failure, a failed request included, the text stays so the user can retry.
                if (result)
                {
                    EdTxtMessage.Text = "";
                    CargarComentarios();
                }
                else
                {
                    await DisplayAlert("Atención", "Ocurrio un error intena mas tarde", "Reintentar");
                }
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            CargarComentarios();
        }
        public async void CargarComentarios()
        {
            // The loading popup is pushed before the fetch and removed after the list is bound,
            // or before the retry alert when the fetch fails. This runs on every OnAppearing and
            // after each successful post.
            try
            {
                await Navigation.PushPopupAsync(loadingPage, true);
                Comentarios = await DataAccess.DataAccess.GetComentariosAnuncio(PubSelected.Id);
                // LastOrDefault gives null on an empty list, so only a non-empty list has its last
                // comment flagged. A null list throws here, and the catch below handles it.
                if(Comentarios.LastOrDefault() != null)
                {
                    Comentarios.LastOrDefault().visibleMarginLast = true;
                }
                MyListView.ItemsSource = Comentarios;
                await Navigation.RemovePopupPageAsync(loadingPage, true);
            }
            catch (Exception)
            {
                // The popup is removed before the alert so the alert is not covered. After it is
                // dismissed, the load starts again with no retry limit.
                await Navigation.RemovePopupPageAsync(loadingPage, true);
                await DisplayAlert("Atención", "Sin Conexión a internet", "Reintentar");
                CargarComentarios();
            }
        }
        void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Taps with no item are ignored, and the selection is cleared so the row does not stay
            // selected.
            if (e.Item == null)
                return;

            ((ListView)sender).SelectedItem = null; // de-select the row
        }
    }
}
