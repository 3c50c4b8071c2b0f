/*
 * Shows a Xamarin.Forms page listing the surveys for the selected property's complex and opens a
 * vote popup for a tapped survey. The constructor stores the page in a static field, loads the
 * list, then hooks taps. Both loaders check the connection and wrap their data call in one shared
 * loading popup. With no connection they show an alert and call GetEncuestas again.
 */
using System;
using System.Collections.Generic;
using Velvozo.DataAccess;
using Velvozo.DataGlobal;
using Velvozo.Models;
using Velvozo.Models.CustomModels;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Velvozo.Activities
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Encuestas : ContentPage
    {
        /// <summary>
        /// Set on each construction so other code can reach the latest page, for example to call
        /// ReloadPage.
        /// </summary>
        public static Encuestas Instance;
        /// <summary>
        /// One popup instance is reused by both loaders; each pushes it before its request and
        /// removes it after.
        /// </summary>
        readonly PopUp_Loading loadingPage = new PopUp_Loading();
        public Encuestas()
        {
            InitializeComponent();
            Instance = this;
            GetEncuestas();
            LvItems.ItemTapped += LvItems_ItemTapped;
        }

        public void ReloadPage()
        {
            GetEncuestas();
        }

        void LvItems_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The cast relies on ItemsSource holding Encuesta items, which GetEncuestas sets from
            // a List<Encuesta>.
            Encuesta selectEncuesta = (Encuesta) e.Item;
            GetEncuesta(selectEncuesta);
        }

        public async void GetEncuesta(Encuesta EncuestaSelect)
        {
            if (await DataAccess.DataAccess.CheckForInternetConnection())
            {
                await Navigation.PushPopupAsync(loadingPage);
                // Needs the selected survey id, the logged-in user id and the selected property
                // id.
                EncuestasRespuestaVoto Encuesta = await DataAccess.DataAccess.GetEncuesta(EncuestaSelect.Id, UserDataGlobal.Localusuario.Id, UserDataGlobal.PropiedadSelComplete.Propiedad.Id);
                await Navigation.RemovePopupPageAsync(loadingPage);
                var popUpVoto = new PopUp_Voto_Encuesta(Encuesta);
                await Navigation.PushPopupAsync(popUpVoto);
            }
            else
            {
                await DisplayAlert("Atención", "Sin Conexión a internet", "Reintentar");
                // After the alert, the list is reloaded rather than retrying the tapped survey.
                GetEncuestas();
            }
        }

        public async void GetEncuestas()
        {
            if (await DataAccess.DataAccess.CheckForInternetConnection())
            {
                await Navigation.PushPopupAsync(loadingPage);
                List<Encuesta> items = await DataAccess.DataAccess.GetAllEncuestas(UserDataGlobal.PropiedadSelComplete.Conjunto.Id);
                LvItems.ItemsSource = items;
                await Navigation.RemovePopupPageAsync(loadingPage);
            }
            else
            {
                await DisplayAlert("Atención", "Sin Conexión a internet", "Reintentar");
                // Each retry awaits the alert first, so the alert repeats until a connection is
                // found.
                GetEncuestas();
            }
          
        }
	}
}
