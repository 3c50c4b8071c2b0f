/*
 * Popup showing a chosen common area's terms and conditions, removed from the popup stack when
 * closed.
 */
using System;

using Velvozo.Models;

using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Extensions;

namespace Velvozo.Activities
{
	[Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	public partial class PopUpCondicionesZonasComunes : PopupPage
	{
		public PopUpCondicionesZonasComunes (ZonasComune ZonaComunSelected)
		{
			InitializeComponent ();

			// Copied once here, so later changes to the model don't refresh this text.
			TxtCondiciones.Text = ZonaComunSelected.TerminosCondiciones;
		}

		async void OnClose(object sender, EventArgs e)
		{
			await Navigation.PopPopupAsync();
		}
	}
}
