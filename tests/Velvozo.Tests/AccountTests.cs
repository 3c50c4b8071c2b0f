using System.Linq;
using Host;
using Plugin.Messaging;
using Xunit;

namespace Velvozo.Tests
{
    /// <summary>Start, sign-in, forgotten password, my properties, profile and contact.</summary>
    public class AccountTests
    {
        [Fact]
        public void StartOpensSignInUntilAUserIsSaved()
        {
            // A new session has no saved user, so the first launch shows sign-in. After SignIn,
            // the relaunch in Start goes straight to choosing a property.
            using var s = new Session();
            Assert.Contains("(Inicio_Sesion)", s.Screen);
            s.SignIn();
            s.Start();
            Assert.Contains("(Seleccionar_Propiedad)", s.Screen);
        }

        /// <summary>
        /// DataUser is itself a JSON string inside the saved JSON, which is why the second case is
        /// escaped twice. Both a null user and a user with Id 0 must count as signed out.
        /// </summary>
        [Theory]
        [InlineData("{\"DataUser\":null}")]
        [InlineData("{\"DataUser\":\"{\\\"Id\\\":0}\"}")]
        public void StartTreatsANullOrZeroUserAsSignedOut(string saved)
        {
            using var s = new Session();
            // The constructor has already launched once, so the written file only takes effect at
            // the relaunch that follows.
            s.SaveProperties(saved);
            s.Start();
            Assert.Contains("(Inicio_Sesion)", s.Screen);
        }

        [Fact]
        public void SignInSavesTheUserRegistersItsTagAndOpensItsProperties()
        {
            using var s = new Session();
            s.SignIn();
            Assert.Contains("== Mis propiedades (Seleccionar_Propiedad) ==", s.Screen);
            // The hub is expected to get the signed-in email as its newest tag.
            Assert.Equal("carlos@velvozo.example", Phone.HubTags.Last());
            // Going back from the property list stays on it and does not return to sign-in.
            s.Phone.Back();
            Assert.Contains("(Seleccionar_Propiedad)", s.Screen);
        }

        [Fact]
        public void SignInRefusesEachMistakeWithItsOwnAlert()
        {
            using var s = new Session();
            // Each step fixes one mistake and dismisses its alert with "Entendido" before the next
            // tap. With both fields empty, the alert asks for the password.
            s.Phone.Tap("Iniciar sesión");
            Assert.Contains("Ingresa contraseña", s.Screen);
            s.Phone.Answer("Entendido");

            s.Phone.Type("EdTxtContrasenia", "clave123");
            s.Phone.Type("EdTxtEmail", "carlos");
            s.Phone.Tap("Iniciar sesión");
            // A malformed email with a password present shows the format message as a bullet line.
            Assert.Contains("- 'carlos' is not a valid email address.", s.Screen);
            s.Phone.Answer("Entendido");

            s.Phone.Type("EdTxtEmail", "");
            s.Phone.Tap("Iniciar sesión");
            Assert.Contains("- Escribe el email", s.Screen);
            s.Phone.Answer("Entendido");

            s.Phone.Type("EdTxtEmail", "carlos@velvozo.example");
            s.Phone.Tap("Iniciar sesión");
            Assert.Contains("Debes aceptar los términos y condiciones", s.Screen);
            s.Phone.Answer("Entendido");

            // With the terms accepted and a wrong password, no local check fails, so the refusal
            // comes from the backend. The alert must leave sign-in showing with no popup over it.
            s.Phone.Toggle("SwchTAC");
            s.Phone.Type("EdTxtContrasenia", "otra");
            s.Phone.Tap("Iniciar sesión");
            Assert.Contains("Email o contraseña incorrecto", s.Screen);
            s.Phone.Answer("Entendido");
            Assert.Contains("(Inicio_Sesion)", s.Screen);
            Assert.DoesNotContain("popup", s.Screen);
        }

        [Fact]
        public void SignInWithoutConnectionSaysSoAndStays()
        {
            using var s = new Session();
            // Only the connection check is pointed at loopback port 1, where nothing is expected
            // to answer. Requests to the backend keep their address, so the "no connection" path
            // is the one tested.
            Velvozo.DataAccess.DataAccess.UriConexion = "http://127.0.0.1:1/";
            s.SignIn();
            Assert.Contains("Sin Conexión a internet", s.Screen);
            s.Phone.Answer("Reintentar");
            Assert.Contains("(Inicio_Sesion)", s.Screen);
            Assert.DoesNotContain("popup", s.Screen);
        }

        [Fact]
        public void TermsLabelOpensTheTerms()
        {
            using var s = new Session();
            s.Phone.Tap("TxtTC");
            Assert.Equal("https://www.legal.example/terminos-y-condiciones", Phone.OpenedUris.Last());
        }

        [Fact]
        public void ForgottenPasswordSendsAValidEmailAndCloses()
        {
            using var s = new Session();
            s.Phone.Tap("Olvidé la contraseña");
            s.Phone.Type("EDEmail", "ana@velvozo.example");
            s.Phone.Tap("Enviar");
            s.Phone.Settle();
            Assert.DoesNotContain("PopUp_OlvidoContrasenia", s.Screen);
            // The backend records exactly one reset request, holding the email that was typed.
            Assert.Equal("ana@velvozo.example", Assert.Single(s.Data.SolicitudesContrasenia));
        }

        [Fact]
        public void ForgottenPasswordStaysOpenOnABadEmailAndClosesOnCerrar()
        {
            using var s = new Session();
            s.Phone.Tap("Olvidé la contraseña");
            // Sending first with an empty email and then with an incomplete one keeps the popup
            // open. The final check proves that neither attempt reached the backend.
            s.Phone.Tap("Enviar");
            s.Phone.Type("EDEmail", "ana@");
            s.Phone.Tap("Enviar");
            Assert.Contains("PopUp_OlvidoContrasenia", s.Screen);
            s.Phone.Tap("Cerrar");
            Assert.DoesNotContain("PopUp_OlvidoContrasenia", s.Screen);
            Assert.Empty(s.Data.SolicitudesContrasenia);
        }

        [Fact]
        public void MyPropertiesListsThemGreyedAndTheLicenceCheckRefusesThem()
        {
            using var s = new Session();
            s.SignIn();
            var screen = s.Screen;
            // Both of the user's properties are listed greyed out. Picking one runs the licence
            // check, whose alert returns to the same list.
            Assert.Contains("label \"Conjunto Los Pinos - Torre 1 - Apto 101\" (greyed)", screen);
            Assert.Contains("label \"Conjunto El Roble - Bloque A - Casa 5\" (greyed)", screen);
            s.Phone.Pick(1);
            Assert.Contains("La licencia para esta propiedad ha expirado", s.Screen);
            s.Phone.Answer("Entendido");
            Assert.Contains("== Mis propiedades (Seleccionar_Propiedad) ==", s.Screen);
        }

        [Fact]
        public void ProfileIsEditedAndSaved()
        {
            using var s = new Session();
            s.Home();
            s.Phone.Tap("Perfil");
            Assert.Contains("label TxtNombreUsuario \"Carlos Gómez\"", s.Screen);
            Assert.Contains("label TxtTelefono \"3001112233\"", s.Screen);
            s.Phone.Tap("Editar");
            // The label joins first name and surname ("Carlos Gómez"), while the entry holds the
            // first name alone. So typing "Carlos Andrés" shows "Carlos Andrés Gómez" after
            // saving.
            Assert.Contains("entry EdTxtNombre \"Carlos\"", s.Screen);
            s.Phone.Type("EdTxtNombre", "Carlos Andrés");
            s.Phone.Type("EdTxtCelular", "3009990000");
            s.Phone.Tap("Guardar");
            Assert.Contains("label TxtNombreUsuario \"Carlos Andrés Gómez\"", s.Screen);
            Assert.Contains("label TxtTelefono \"3009990000\"", s.Screen);
            Assert.Equal("Carlos Andrés", s.Data.Usuarios[0].Nombre);
            // Relaunching and reopening property 1 checks that the edited name outlasts a new
            // launch.
            s.Start();
            s.Phone.OpenProperty(1);
            Assert.Contains("label TxtNombreUsuario \"Carlos Andrés Gómez\"", s.Screen);
        }

        [Fact]
        public void ProfileRefusesEmptyFields()
        {
            using var s = new Session();
            s.Home();
            s.Phone.Tap("Perfil");
            s.Phone.Tap("Editar");
            s.Phone.Type("EdTxtNombre", "");
            s.Phone.Type("EdTxtApellido", "");
            s.Phone.Tap("Guardar");
            // Both missing fields appear in one alert, one per line, name before surname. The edit
            // page stays open and the backend keeps the old name.
            Assert.Contains("- Escribe el nombre\n- Escribe el apellido", s.Screen);
            s.Phone.Answer("Entendido");
            Assert.Contains("(EdicionPerfil)", s.Screen);
            Assert.Equal("Carlos", s.Data.Usuarios[0].Nombre);
        }

        [Fact]
        public void SignOutForgetsTheUser()
        {
            using var s = new Session();
            s.Home();
            s.Phone.Tap("Perfil");
            s.Phone.Tap("Cerrar sesión");
            Assert.Contains("(Inicio_Sesion)", s.Screen);
            // The relaunch also shows sign-in, proving the saved user was forgotten, not just
            // navigated away from.
            s.Start();
            Assert.Contains("(Inicio_Sesion)", s.Screen);
        }

        [Fact]
        public void ContactShowsTheVersionAndOpensWebMailAndDialer()
        {
            using var s = new Session();
            s.Home();
            s.Phone.Tap("Contacto");
            Assert.Contains("label TxtVersion \"Versión 1.0.0.0\"", s.Screen);
            s.Phone.Tap("TxtUrl");
            Assert.Equal("https://www.portal-comunidad.example/", Phone.OpenedUris.Last());
            s.Phone.Tap("TxtEmail");
            // An email is recorded as recipient, subject and body, here with an empty body.
            Assert.Equal(new[] { "info@portal-comunidad.example", "velvozo soporte", "" }, EmailTask.Messages.Last());
            s.Phone.Tap("TxtTelefono");
            Assert.Equal("3001234567", PhoneCallTask.Numbers.Last());
        }
    }
}
