/*
 * Popup that shows a new reservation's number and a payment reminder naming the selected
 * property's contact email; its close handler dismisses it.
 */
using System;
using Velvozo.DataGlobal;
using Velvozo.Models;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Velvozo.Activities
{
    public partial class PopUp_ReservaCreada : PopupPage
    {
        public PopUp_ReservaCreada(Reserva Reserva)
        {
            InitializeComponent();
            TxtNumCaso.Text = "No Solicitud : " + Reserva.Id;
            // PropiedadSelComplete and its Conjunto must already be set; a null in that chain
            // throws here.
            TxtRecordatorio.Text = "Para confirmar su reserva usted debe realizar pago y enviar soporte al correo " + UserDataGlobal.PropiedadSelComplete.Conjunto.EmailContacto + " antes del día de la reserva";
        }

        void OnClose(object sender, EventArgs e)
        {
            // Pops the topmost popup, animated, without awaiting it.
            PopupNavigation.PopAsync(true);
        }
    }
}
