/*
 * Popup that lists the properties it is given, passes the tapped one to the shared
 * CrearQuejaSolicitud instance, and then closes itself.
 */
using Velvozo.Models;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Velvozo.Activities
{

    public partial class PopUp_ListaPropiedades : Rg.Plugins.Popup.Pages.PopupPage
    {
        public PopUp_ListaPropiedades(List<Propiedad> PropiedadesPorPiso)
        {
            InitializeComponent();
            MyListView.ItemsSource = PropiedadesPorPiso;
        }

        async void OnClose(object sender, EventArgs e)
        {
            await Navigation.PopPopupAsync();
        }

        async void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
            {
                return;
            }

            // Only a non-null item reaches this point. A tap with no item returns early and leaves
            // the popup open.
            CrearQuejaSolicitud.Instance.SelectApto((Propiedad)e.Item);

            ((ListView)sender).SelectedItem = null; // de-select the row
            await Navigation.PopPopupAsync();
        }
    }
}
