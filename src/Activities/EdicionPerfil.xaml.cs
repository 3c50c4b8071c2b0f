/*
 * Lets the user change the name, surname and mobile number of the locally stored user. The fields
 * start from UserDataGlobal.Localusuario. Guardar builds an edited copy, validates it, checks the
 * connection and sends it to the backend. Only a save the backend accepts replaces the global
 * user, its stored JSON and the profile view, and then closes the page.
 */
using System;
using Velvozo.DataGlobal;
using Velvozo.Models;
using Velvozo.Models.Validation;
using FluentValidation.Results;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Velvozo.Activities
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EdicionPerfil : ContentPage
    {
        /// <summary>
        /// A single loading popup is created with the page and reused for each save. It is pushed
        /// just before the backend call and removed just after it.
        /// </summary>
        private PopUp_Loading loadingPage = new PopUp_Loading();

        public EdicionPerfil()
        {
            InitializeComponent();
            // Localusuario must already be set when this page is built, because all three fields
            // are read from it here, once.
            EdTxtNombre.Text = UserDataGlobal.Localusuario.Nombre;
            EdTxtApellido.Text = UserDataGlobal.Localusuario.Apellido;
            EdTxtCelular.Text = UserDataGlobal.Localusuario.Celular;
            BtnGuardar.Clicked += BtnGuardar_Clicked;
        }

        private async void BtnGuardar_Clicked(object sender, EventArgs e)
        {
            // The saved user is copied, so nothing changes locally until the backend accepts it.
            Usuario UsuarioEditado = JsonConvert.DeserializeObject<Usuario>(JsonConvert.SerializeObject(UserDataGlobal.Localusuario));
            UsuarioEditado.Nombre = EdTxtNombre.Text;
            UsuarioEditado.Apellido = EdTxtApellido.Text;
            UsuarioEditado.Celular = EdTxtCelular.Text;

            // Each failure becomes its own line in one alert. For example, two failures "A" and
            // "B" give the text "- A\n- B\n". Nothing is sent while any rule fails.
            ValidationResult result = new Validacion_EditarPerfil().Validate(UsuarioEditado);
            if (!result.IsValid)
            {
                string errorNotificacion = string.Empty;
                foreach (ValidationFailure failure in result.Errors)
                {
                    errorNotificacion = errorNotificacion + "- " + failure.ErrorMessage + "\n";
                }
                await DisplayAlert("Atención", errorNotificacion, "Entendido");
            }
            else if (await DataAccess.DataAccess.CheckForInternetConnection())
            {
                await Navigation.PushPopupAsync(loadingPage);
                bool guardado = await DataAccess.DataAccess.EditPerfilUsuario(UsuarioEditado);
                await Navigation.RemovePopupPageAsync(loadingPage);
                // On false, the global user, the stored properties and the page all stay as they
                // were, so the user can try again.
                if (guardado)
                {
                    // The edited copy replaces the global user only here, after the backend
                    // returned true. Its JSON is then written under "DataUser" and saved to disk
                    // before the profile fragment reloads and the page pops.
                    UserDataGlobal.Localusuario = UsuarioEditado;
                    Application.Current.Properties["DataUser"] = JsonConvert.SerializeObject(UsuarioEditado);
                    await Application.Current.SavePropertiesAsync();
                    Fragment_Perfil.Instance.cargarDatos();
                    await Navigation.PopAsync();
                }
                else
                {
                    await DisplayAlert("Atención", "Intentalo más tarde", "Entendido");
                }
            }
            else
            {
                // Without a connection the backend is never called and the page stays open, so the
                // same edits can be retried.
                await DisplayAlert("Atención", "Sin Conexión a internet", "Reintentar");
            }
        }
    }
}
