/*
 * Shows the given rental hours in a popup list. When an hour that is not reserved is picked, it is
 * passed to the shared ZonasComunes instance as the start or end time and the popup closes. The
 * InvokerHoras value given to the constructor decides which of the two it becomes.
 */
using System;
using System.Collections.Generic;
using Velvozo.Models.CustomModels;
using Velvozo.Models.Enums;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Velvozo.Activities
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUp_ListaHoras : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Decides which ZonasComunes setter receives the picked hour. It is set once in the
        /// constructor.
        /// </summary>
        InvokerHoras InvkHoras;
        public PopUp_ListaHoras(List<HorasAlquiler> horasAlquilers, InvokerHoras invokerHoras)
        {
            InitializeComponent();
            InvkHoras = invokerHoras;
            LvItems.ItemsSource = horasAlquilers;
            LvItems.ItemSelected += LvItems_ItemSelected;
        }


        async void OnClose(object sender, EventArgs e)
        {
            await Navigation.PopPopupAsync();
        }

        async void LvItems_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // A reserved hour is ignored and the popup stays open, so the user can pick another
            // one.
            if(!((HorasAlquiler)e.SelectedItem).reservado)
            {
                switch (InvkHoras)
                {
                    case InvokerHoras.HoraInicio:
                        ZonasComunes.Instance.SelectHoraInicio(((HorasAlquiler)e.SelectedItem).hora);
                        break;
                    case InvokerHoras.HoraFin:
                        ZonasComunes.Instance.SelectHoraFin(((HorasAlquiler)e.SelectedItem).hora);
                        break;
                    default:
                        break;
                }
                await Navigation.PopPopupAsync();
            }
        }
    }
}
