/*
 * Forgotten-password popup. It sends the typed email in a new Usuario to
 * DataAccess.OlvidoContrasenia and then closes, but only when the email is non-empty and matches
 * rEMail. Tapping TxtCerrar also closes it.
 */
using Velvozo.DataAccess;
using Velvozo.Models;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Velvozo.Activities
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUp_OlvidoContrasenia : PopupPage
    {
        public PopUp_OlvidoContrasenia()
        {
            InitializeComponent();

            var gestureTap = new TapGestureRecognizer();
            TxtCerrar.GestureRecognizers.Add(gestureTap);
            gestureTap.Tapped +=(e,p)=>
            {
                PopupNavigation.PopAsync();
            };

            BtnEnviarEmail.Clicked += BtnEnviarEmail_Clicked;

        }

        /// <summary>
        /// The part before @ has 2 to 30 characters, starts with a letter and ends with a letter or
        /// digit. After @ comes a domain, a dot, and a final part that starts and ends with a
        /// letter.
        /// </summary>
        Regex rEMail = new Regex(@"^[a-zA-Z][\w\.-]{0,28}[a-zA-Z0-9]@[a-zA-Z0-9][\w\.-]*[a-zA-Z0-9]\.[a-zA-Z][a-zA-Z\.]*[a-zA-Z]$");
        void BtnEnviarEmail_Clicked(object sender, EventArgs e)
        {
            bool CorrectEmail = true;

            if (string.IsNullOrEmpty(EDEmail.Text))
            {
                CorrectEmail = false;
            }
            else if (!rEMail.IsMatch(EDEmail.Text))
            {
                CorrectEmail = false;
            }

            // When either check fails, nothing is sent and the popup stays open.
            if (CorrectEmail)
            {
                DataAccess.DataAccess.OlvidoContrasenia(new Usuario { Email = EDEmail.Text });
                PopupNavigation.PopAsync();
            }            
        }

        void OnClose(object sender, System.EventArgs e)
        {
            PopupNavigation.PopAsync();
        }
    }
}
