// Stand-in for the Rg.Plugins.Popup package, which no registry serves here: a popup is a
// ContentPage shown over everything by the popup stack in PopupNavigation.
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        /// <summary>The animation the XAML names; kept, never played.</summary>
        public object Animation { get; set; }
    }
}
