/*
 * Confirmation popup that shows the case number of a created complaint or request, built from its
 * Id. For example, Id 42 shows "No. Caso 42".
 */
using Velvozo.Models;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Velvozo.Activities
{
    public partial class PopUp_QuejaSolicitudCreada : PopupPage
    {
        public PopUp_QuejaSolicitudCreada(QuejasSolicitude QuejaSolicitud)
        {
            InitializeComponent();
            TxtNumCaso.Text = "No. Caso "+QuejaSolicitud.Id;
        }

        void OnClose(object sender, EventArgs e)
        {
            PopupNavigation.PopAsync();
        }
    }
}
