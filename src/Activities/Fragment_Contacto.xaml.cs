/*
 * Shows a contact page whose three tappable labels open a web page, start a phone call or start an
 * email, plus a version line from a platform service. The constructor attaches a tap recognizer to
 * each label, and each handler calls the platform or messaging plugin directly.
 */
using Velvozo.DependecyServices;
using Plugin.Messaging;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Velvozo.Activities
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Fragment_Contacto : ContentPage
    {
        public Fragment_Contacto()
        {
            // Must run first, because the XAML-named labels used below are only created here.
            InitializeComponent();
            var tapUrl = new TapGestureRecognizer();
            TxtUrl.GestureRecognizers.Add(tapUrl);
            tapUrl.Tapped += TapGestureRecognizerUrl_Tapped;

            var tapEmail = new TapGestureRecognizer();
            var tapTelefono = new TapGestureRecognizer();
            TxtEmail.GestureRecognizers.Add(tapEmail);
            TxtTelefono.GestureRecognizers.Add(tapTelefono);

            tapEmail.Tapped += TapGestureRecognizerEmail_Tapped;
            tapTelefono.Tapped += TapGestureRecognizerTelefono_Tapped;

            // Shows the PackageName reported by the registered platform implementation, prefixed
            // with "Versión ".
            var version = DependencyService.Get<IPackageName>().PackageName;
            TxtVersion.Text = "Versión " + version;

        }

        void TapGestureRecognizerUrl_Tapped(object sender, EventArgs e)
        {
            Device.OpenUri(new Uri("https://www.portal-comunidad.example"));
        }

        void TapGestureRecognizerTelefono_Tapped(object sender, EventArgs e)
        {
            var phoneDialer = CrossMessaging.Current.PhoneDialer;
            // On devices that cannot place calls, the tap silently does nothing.
            if (phoneDialer.CanMakePhoneCall)
            {
                phoneDialer.MakePhoneCall("3001234567");
            }
        }

        void TapGestureRecognizerEmail_Tapped(object sender, EventArgs e)
        {
            var emailMessenger = CrossMessaging.Current.EmailMessenger;
            if (emailMessenger.CanSendEmail)
            {
                // Sends with an empty body; if email is unavailable the tap does nothing.
                emailMessenger.SendEmail("info@portal-comunidad.example", "velvozo soporte", "");
            }
        }
    }
}
