/*
 * Shows a poll's title, question and answers in a popup and records the user's vote when an answer
 * is tapped. A tap goes to VotoUsuario, which checks the connection and saves a vote built from
 * the tapped answer and the globally stored user and property. It then fetches the poll again and
 * reloads it through CargarEncuesta, so the results appear. Closing the popup also asks the polls
 * page to reload.
 */
using Velvozo.DataAccess;
using Velvozo.DataGlobal;
using Velvozo.Models;
using Velvozo.Models.CustomModels;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Velvozo.Activities
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUp_Voto_Encuesta : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// One loading popup object is reused for every push and removal, so each push must be
        /// matched by removing this same instance.
        /// </summary>
        PopUp_Loading loadingPage = new PopUp_Loading();
        public PopUp_Voto_Encuesta(EncuestasRespuestaVoto Encuesta)
        {
            InitializeComponent();
            LvItems.ItemTapped += LvItems_ItemTapped;

            CargarEncuesta(Encuesta);
        }
        //cargar Encuesta seleccionada
        public async void CargarEncuesta(EncuestasRespuestaVoto Encuesta)
        {
            await Navigation.PushPopupAsync(loadingPage);
            TxtTitulo.Text = Encuesta.Encuesta.Titulo;
            TxtPregunta.Text = Encuesta.Encuesta.Pregunta;
            // Each item in this list is an answer, and tapping one sends it to VotoUsuario through
            // the ItemTapped handler.
            LvItems.ItemsSource = Encuesta.Respuesta;
            await Navigation.RemovePopupPageAsync(loadingPage);
        }
        private async void LvItems_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The cast relies on ItemsSource holding the answers set in CargarEncuesta.
            RespuestaCustom GrupoSelected = (RespuestaCustom)e.Item;
            await VotoUsuario(GrupoSelected);

        }
        //voto seleccionado
        async Task VotoUsuario(RespuestaCustom RespuestaSelected)
        {
            // A vote is attempted only when the answer's percentage is not yet visible; otherwise
            // the tap does nothing.
            if (RespuestaSelected.VisiblePorcentaje == false)
            {
                //verificar si hay internet
                if (await DataAccess.DataAccess.CheckForInternetConnection() == true)
                {
                    await Navigation.PushPopupAsync(loadingPage);
                    //guardar voto
                    if (await DataAccess.DataAccess.GuardarVoto(new Votos() { Fecha = DateTime.Now, IdEncuesta = RespuestaSelected.IdEncuesta, IdRespuesta = RespuestaSelected.Id, IdPropiedad = UserDataGlobal.PropiedadSelComplete.Propiedad.Id, IdUsuario = UserDataGlobal.Localusuario.Id }) == true)
                    {

                        //obtener resultados  de encuestas ya con el voto
                        EncuestasRespuestaVoto encuesta = await DataAccess.DataAccess.GetEncuesta(RespuestaSelected.IdEncuesta, UserDataGlobal.Localusuario.Id, UserDataGlobal.PropiedadSelComplete.Propiedad.Id);
                        //cerrar PopPup de carga
                        await Navigation.RemovePopupPageAsync(loadingPage);
                        //cargar los resultados de la encuestas seleccionada
                        CargarEncuesta(encuesta);

                    }
                    else
                    {
                        // The loading pop-up is removed first, so the alert is not left under it.
                        await Navigation.RemovePopupPageAsync(loadingPage);
                        //message
                        await DisplayAlert("Atención", "intenta mas tarde", "entendido");
                    }
                }
                else
                {
                    //message
                    await DisplayAlert("Atención", "Sin Conexión a internet", "Reintentar");
                    // After the alert is dismissed, the same vote is retried, which checks the
                    // connection again; this call is not awaited.
                    VotoUsuario(RespuestaSelected);
                }



            }
        }
        //cerrar PopUp
        private void OnClose(object sender, EventArgs e)
        {
            // PopAsync is not awaited, so the polls page reload starts while the popup is still
            // closing.
            Rg.Plugins.Popup.Services.PopupNavigation.PopAsync();
            //recargar pagina de encuestas para que se carguen los resultados
            Encuestas.Instance.ReloadPage();
        }
    }
}
