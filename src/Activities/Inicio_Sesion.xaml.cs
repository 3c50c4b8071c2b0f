/*
 * Runs the sign-in screen. The login button requires a non-empty password and builds a user from
 * the email and the hashed password. It then validates that user and requires the terms switch.
 * Only after that does it show a loading popup, check connectivity and call DataAccess to sign in.
 * On success the returned user is persisted as JSON, kept in UserDataGlobal and registered for
 * notifications by email, and the app clears navigation to Seleccionar_Propiedad. Other controls
 * open the terms page in the browser and a forgot-password popup.
 */
using Velvozo.DataAccess;
using Velvozo.DataGlobal;
using Velvozo.DependecyServices;
using Velvozo.Helpers;
using Velvozo.Models;
using Velvozo.Models.Validation;
using FluentValidation.Results;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Velvozo.Activities
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Inicio_Sesion : ContentPage
	{
        /// <summary>
        /// A single popup instance is reused for every attempt, so each branch that runs after it
        /// is pushed removes this same instance.
        /// </summary>
        private PopUp_Loading loadingPage = new PopUp_Loading();

		public Inicio_Sesion()
		{
			InitializeComponent();
            this.BtnIniciarSesion.Clicked += IniciarSesion_Click;
            this.BtnOlvido.Clicked += BtnOlvido_Clicked;

            // The terms text is not a button, so a tap recognizer is attached to let it open the
            // terms page.
            var TapGestureRecognizerTC = new TapGestureRecognizer();
            TxtTC.GestureRecognizers.Add(TapGestureRecognizerTC);
            TapGestureRecognizerTC.Tapped += TapGestureRecognizerTC_Tapped;
        }

        private void TapGestureRecognizerTC_Tapped(object sender, EventArgs e)
        {
            Device.OpenUri(new Uri("https://www.legal.example/terminos-y-condiciones"));
        }

        private async void BtnOlvido_Clicked(object sender, EventArgs e)
        {
            PopUp_OlvidoContrasenia modal = new PopUp_OlvidoContrasenia();
            await Navigation.PushPopupAsync(modal);
        }

        private async void IniciarSesion_Click(object sender, EventArgs e)
        {
            // The emptiness check runs on the raw text because the validator only ever sees the
            // hashed value.
            if (!string.IsNullOrEmpty(EdTxtContrasenia.Text))
            {
                Usuario InicioSesionUsuario = new Usuario()
                {
                    Email = EdTxtEmail.Text,
                    Contrasenia = Velvozo.Helpers.Encryptor.MD5Hash(EdTxtContrasenia.Text),
                };

                Validacion_InicioSesion validationRules = new Validacion_InicioSesion();

                ValidationResult result = validationRules.Validate(InicioSesionUsuario);

                if (result.IsValid)
                {
                    // The terms switch is checked only after validation passes, so field errors
                    // are reported before the terms message.
                    if (SwchTAC.IsToggled)
                    {
                        await Navigation.PushPopupAsync(loadingPage);

                        if (await DataAccess.DataAccess.CheckForInternetConnection())
                        {

                            // A null result and a result with Id 0 are handled differently. Null
                            // only closes the loader, while Id 0 also tells the user the
                            // credentials are wrong.
                            Usuario UsuarioSesion = await DataAccess.DataAccess.InicioSesion(InicioSesionUsuario);

                            if (UsuarioSesion != null)
                            {
                                if (UsuarioSesion.Id != 0)
                                {
                                    // The user is saved under "DataUser" and written to storage by
                                    // the SavePropertiesAsync call below. UserDataGlobal holds the
                                    // same object for the current run.
                                    Application.Current.Properties["DataUser"] = JsonConvert.SerializeObject(UsuarioSesion);

                                    UserDataGlobal.Localusuario = UsuarioSesion;

                                    DependencyService.Get<IRegistrationHubNotification>().HubNotification(UserDataGlobal.Localusuario.Email);

                                    await Application.Current.SavePropertiesAsync();

                                        // The popup is removed after the navigation reset, so the
                                        // loader stays visible until the new root page is set.
                                        App.Instance.ClearNavigationAndGoToPage(new Seleccionar_Propiedad());

                                        await Navigation.RemovePopupPageAsync(loadingPage);

                                }
                                else
                                {
                                    await Navigation.RemovePopupPageAsync(loadingPage);
                                    await DisplayAlert("Atención", "Email o contraseña incorrecto", "Entendido");
                                }

                            }
                            else
                            {
                                await Navigation.RemovePopupPageAsync(loadingPage);
                            }
                        }
                        else
                        {
                            await Navigation.RemovePopupPageAsync(loadingPage);
                            await DisplayAlert("Atención", "Sin Conexión a internet", "Reintentar");
                        }
                    }
                    else
                    {
                        await DisplayAlert("Atención", "Debes aceptar los términos y condiciones", "Entendido");
                    }
                }
                else
                {
                    // Every failure becomes its own line prefixed with "- ". For failures whose
                    // code is EmailValidator, the word "Email" in the message is replaced with the
                    // address the user typed. All lines are shown together in one alert.
                    string errorNotificacion = string.Empty;

                    foreach (ValidationFailure failure in result.Errors)
                    {
                        if (failure.ErrorCode == "EmailValidator")
                        {
                            errorNotificacion = errorNotificacion + "- " + failure.ErrorMessage.Replace("Email", EdTxtEmail.Text) + "\n";
                        }
                        else
                        {
                            errorNotificacion = errorNotificacion + "- " + failure.ErrorMessage + "\n";
                        }
                    }
                    await DisplayAlert("Atención", errorNotificacion, "Entendido");
                }

            }
            else
            {
                await DisplayAlert("Atención", "Ingresa contraseña", "Entendido");
            }
        }
    }
}
