/*
 * Home page of the app, built as a grid of tappable tiles that each push another page onto the
 * navigation stack, except the payment tile, which opens an external address. The constructor
 * wires every tile, and CargarDatos fills the header and shows or hides the payment and bookings
 * rows from the globally selected property in UserDataGlobal. The static Instance gives other code
 * a handle to the live page, for example to show the booking popup. CargarDatos must run after
 * UserDataGlobal holds the selected property and user, since it reads them directly.
 */
using Velvozo.DataGlobal;
using Velvozo.Models;
using Rg.Plugins.Popup.Extensions;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Velvozo.Activities
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Fragment_Home : ContentPage
    {
        /// <summary>
        /// Set on every construction, so it points at the most recently built page; nothing here
        /// clears it.
        /// </summary>
        public static Fragment_Home Instance;

        
        public Fragment_Home()
        {
            InitializeComponent();
            Instance = this;

            // Each tile gets its own recognizer, and the lambda drops sender and arguments and
            // calls the matching navigation method.
            TapGestureRecognizer tapGestureRecognizerReservas = new TapGestureRecognizer();
            tapGestureRecognizerReservas.Tapped += (e, p) => BtnReservas_Clicked();
            LayoutZonasComunes.GestureRecognizers.Add(tapGestureRecognizerReservas);

            TapGestureRecognizer tapGestureRecognizerCartelera = new TapGestureRecognizer();
            tapGestureRecognizerCartelera.Tapped += (e, p) => BtnCarteleras_Clicked();
            LayoutCarteleras.GestureRecognizers.Add(tapGestureRecognizerCartelera);

            TapGestureRecognizer tapGestureRecognizerPagar = new TapGestureRecognizer();
            // The address is read when the tile is tapped, not when the page is built, so it
            // follows whichever property is selected at that moment; CargarDatos hides this row
            // when the address is empty.
            tapGestureRecognizerPagar.Tapped += (e, p) => Device.OpenUri(new Uri(UserDataGlobal.PropiedadSelComplete.Conjunto.UrlPse));
            LayoutPagar.GestureRecognizers.Add(tapGestureRecognizerPagar);

            TapGestureRecognizer tapGestureRecognizerSolicitudesQuejas = new TapGestureRecognizer();
            tapGestureRecognizerSolicitudesQuejas.Tapped += (e, p) => BtnSolicitudesQuejas_Clicked();
            LayoutQuejasSolicitudes.GestureRecognizers.Add(tapGestureRecognizerSolicitudesQuejas);

            TapGestureRecognizer tapGestureRecognizerDomicilios = new TapGestureRecognizer();
            tapGestureRecognizerDomicilios.Tapped += (e, p) => BtnDomicilios_Clicked();
            LayoutDomicilios.GestureRecognizers.Add(tapGestureRecognizerDomicilios);

            TapGestureRecognizer tapGestureRecognizerManualesReportes = new TapGestureRecognizer();
            tapGestureRecognizerManualesReportes.Tapped += (e, p) => BtnManualesReportes_Clicked();
            LayoutManualesReporte.GestureRecognizers.Add(tapGestureRecognizerManualesReportes);

            TapGestureRecognizer tapGestureRecognizerDirectorio = new TapGestureRecognizer();
            tapGestureRecognizerDirectorio.Tapped += (e, p) => BtnDirectorio_Clicked();
            LayoutDirectorio.GestureRecognizers.Add(tapGestureRecognizerDirectorio);

            TapGestureRecognizer tapGestureRecognizerEncuestas = new TapGestureRecognizer();
            LayoutEncuestas.GestureRecognizers.Add(tapGestureRecognizerEncuestas);
            // Attaching after the recognizer is added still works, because taps only fire later,
            // once the page is shown.
            tapGestureRecognizerEncuestas.Tapped += TapGestureRecognizerEncuestas_Tapped;
        }

        /// <summary>
        /// A named handler instead of a lambda; each tap pushes a fresh surveys page.
        /// </summary>
        private async void TapGestureRecognizerEncuestas_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Encuestas());
        }

        /// <summary>
        /// Public so other pages can reach it through Instance; the popup is pushed with the
        /// Rg.Plugins.Popup extension on this page's navigation.
        /// </summary>
        public async void PopUpReserva(Reserva Reserva)
        {
            PopUp_ReservaCreada popUp = new PopUp_ReservaCreada(Reserva);
            await Navigation.PushPopupAsync(popUp);
        }

        /// <summary>
        /// Only calls the base, so returning to this page does not refresh data; CargarDatos has to
        /// be called explicitly.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }


        /// <summary>
        /// Header text joins the names with single spaces, for example a block named "Torre 2" and
        /// property "301" gives "Torre 2 301", and the user line is first name plus surname.
        /// </summary>
        public void CargarDatos()
        {
            TxtBloqueCasa.Text = UserDataGlobal.PropiedadSelComplete.BloqueCasa.Nombre + " " + UserDataGlobal.PropiedadSelComplete.Propiedad.NombrePropiedad;
            TxtNombreUsuario.Text = UserDataGlobal.Localusuario.Nombre + " " + UserDataGlobal.Localusuario.Apellido;
            ImgConjunto.Source = UserDataGlobal.PropiedadSelComplete.Conjunto.Imagen;

            // Each row is hidden together with the separator above it, so no doubled divider lines
            // remain; a later call for a complex with an address shows the payment row again.
            if (string.IsNullOrEmpty(UserDataGlobal.PropiedadSelComplete.Conjunto.UrlPse))
            {
                LayoutPagar.IsVisible = false;
                SepPago.IsVisible = false;
            }
            else
            {
                LayoutPagar.IsVisible = true;
                SepPago.IsVisible = true;
            }
            

            // Like payment, this sets visibility both ways, so calling again after a property
            // change restores bookings once the arrears flag clears.
            if (UserDataGlobal.PropiedadSelComplete.Propiedad.EnMora)
            {
                LayoutZonasComunes.IsVisible = false;
                SepZonasComunes.IsVisible = false;
            }
            else
            {
                LayoutZonasComunes.IsVisible = true;
                SepZonasComunes.IsVisible = true;
            }
        }

        /// <summary>
        /// The deliveries tile opens the category directory page.
        /// </summary>
        private async void BtnDomicilios_Clicked()
        {
            await Navigation.PushAsync(new DirectorioCategorias());
        }

        /// <summary>
        /// Every tap builds a new page instance, so repeated quick taps can stack several copies;
        /// the same holds for the handlers below.
        /// </summary>
        private async void BtnDirectorio_Clicked()
        {
            await Navigation.PushAsync(new Slider_Directorio());
        }

        private async void BtnManualesReportes_Clicked()
        {
            await Navigation.PushAsync(new ManualesReportes());
        }

        private async void BtnCarteleras_Clicked()
        {
            await Navigation.PushAsync(new Cartelera());
        }

        private async void BtnSolicitudesQuejas_Clicked()
        {
            await Navigation.PushAsync(new QuejasSolicitudes());
        }

        private async void BtnReservas_Clicked()
        {
            await Navigation.PushAsync(new ZonasComunes());
        }
    }
}
