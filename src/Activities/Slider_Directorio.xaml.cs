/*
 * Builds a two-tab page: a directory tab for the Directorio user type with a new
 * CategoriaDirectorio, then a neighbours tab, added in that order after the XAML loads.
 */
using Velvozo.Models;
using Velvozo.Models.Enums;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Velvozo.Activities
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Slider_Directorio : TabbedPage
    {
        public Slider_Directorio()
        {
            InitializeComponent();
            // Tab icons are set only on iOS; every other platform gets an empty icon name.
            Children.Add(new Fragment_Directorio(TiposUsuarioDirectorio.Directorio, new CategoriaDirectorio())
            {
                Title = "Directorio",
                Icon = Device.RuntimePlatform == Device.iOS ? "homeHome.png" : "",
            });
            Children.Add(new FragmentDirectorioVecinal()
            {
                Title = "Vecinos",
                Icon = Device.RuntimePlatform == Device.iOS ? "homeprofile.png" : "",
            });
        }
    }
}
