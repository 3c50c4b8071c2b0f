/*
 * Pop-up that lists the common zones it is given. Picking one hands that zone to the shared
 * ZonasComunes instance and then closes the pop-up. The close handler only dismisses it.
 */
using Velvozo.Models;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Velvozo.Activities
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUp_ZonasComunes : Rg.Plugins.Popup.Pages.PopupPage
    {
        public PopUp_ZonasComunes(List<ZonasComune> AllZonas)
        {
            InitializeComponent();

            LvItems.ItemsSource = AllZonas;
            LvItems.ItemSelected += LvItems_ItemSelected;
    	}
        private async void LvItems_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // The selected row is cast back to ZonasComune, so the list passed to the constructor
            // must hold items of that type.
            ZonasComunes.Instance.SelectZona((ZonasComune)e.SelectedItem);
            await Rg.Plugins.Popup.Extensions.NavigationExtension.PopPopupAsync(this.Navigation);
        }
        private async void OnClose(object sender, EventArgs e)
        {
            await Rg.Plugins.Popup.Extensions.NavigationExtension.PopPopupAsync(this.Navigation);
        }
    }
}
