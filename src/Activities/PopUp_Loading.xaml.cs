/*
 * Shows a loading popup, laid out in XAML, that the back button cannot dismiss.
 */
using Lottie.Forms;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Velvozo.Activities
{
    public partial class PopUp_Loading : PopupPage
    {
        public PopUp_Loading()
        {
            InitializeComponent();
        }
        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the popup stays open.
            return true;
        }
    }
}
