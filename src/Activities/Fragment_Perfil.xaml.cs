/*
 * Shows the signed-in user's profile from UserDataGlobal.Localusuario, opens EdicionPerfil from
 * the edit button, and logs out by clearing the saved "DataUser" property and resetting navigation
 * to Inicio_Sesion. The static Instance points at the latest constructed page, whose public
 * cargarDatos refreshes the fields.
 */
using System;
using Velvozo.DataGlobal;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Velvozo.Activities
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Fragment_Perfil : ContentPage
    {
        public static Fragment_Perfil Instance;
        public Fragment_Perfil()
        {
            InitializeComponent();
            // Each new page overwrites Instance.
            Instance = this;
            // Must follow InitializeComponent, which creates the named controls it fills.
            cargarDatos();
            BtnEditar.Clicked += EditarPerfil;
            var tapGestureRecognizerCerrarSesion = new TapGestureRecognizer();
            TxtCerrarSesion.GestureRecognizers.Add(tapGestureRecognizerCerrarSesion);
            tapGestureRecognizerCerrarSesion.Tapped += TapGestureRecognizerCerrarSesion_Tapped;
        }

        public void cargarDatos()
        {
            TxtNombreUsuario.Text = UserDataGlobal.Localusuario.Nombre+" "+ UserDataGlobal.Localusuario.Apellido;
            TxtEmail.Text = UserDataGlobal.Localusuario.Email;
            TxtTelefono.Text = UserDataGlobal.Localusuario.Celular;
            // With no image, the picture set in the XAML markup stays.
            if (!string.IsNullOrEmpty(UserDataGlobal.Localusuario.Imagen))
            {
                // The string converts implicitly to an ImageSource.
                ImgUsuario.Source = UserDataGlobal.Localusuario.Imagen;
            }
        }

        private async void TapGestureRecognizerCerrarSesion_Tapped(object sender, EventArgs e)
        {
            Application.Current.Properties["DataUser"] = null;
            // Saved before navigating, so the cleared session persists across restarts.
            await Application.Current.SavePropertiesAsync();
            App.Instance.ClearNavigationAndGoToPage(new Inicio_Sesion());
        }
        private async void EditarPerfil(object sender, EventArgs eventArgs)
        {
            await Navigation.PushAsync(new EdicionPerfil());
        }
    }

}
