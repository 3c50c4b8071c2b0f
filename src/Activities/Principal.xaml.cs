/*
 * Main tabbed screen for one property. It adds Home, Perfil and Contacto tabs, exposes itself
 * through a static Instance, and loads the property in the background. The loaded property is
 * stored globally before the Home tab is asked to load its data.
 */
using Velvozo.DataAccess;
using Velvozo.DataGlobal;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Velvozo.Activities
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Principal : TabbedPage
    {
        public static Principal Instance;
        Models.CustomModels.PropiedadComplete Propiedad;

        public Principal(long IdPropiedad)
        {
            InitializeComponent();
            // Each new Principal overwrites Instance, so it points to the most recently built one.
            Instance = this;
            // Tab icons are set only on iOS; on other platforms the icon name is empty.
            this.Children.Add(new Fragment_Home { Title = "Home", Icon = Device.RuntimePlatform == Device.iOS ? "homeHome.png" : "" });
            this.Children.Add(new Fragment_Perfil { Title = "Perfil", Icon = Device.RuntimePlatform == Device.iOS ? "homeprofile.png" : "" });
            this.Children.Add(new Fragment_Contacto { Title = "Contacto", Icon = Device.RuntimePlatform == Device.iOS ? "homeInfo.png" : "" });
            // Not awaited, so the constructor returns at once and the property arrives later.
            GetPropiedad(IdPropiedad);
        }


        async Task GetPropiedad(long IdPropiedad)
        {
            if (await DataAccess.DataAccess.CheckForInternetConnection())
            {
                Propiedad = await DataAccess.DataAccess.GetPropiedad(IdPropiedad);
                // The page binds only to the complex name, not to the whole property.
                BindingContext = Propiedad.Conjunto.NombreConjunto;
                UserDataGlobal.PropiedadSelComplete = Propiedad;
                Fragment_Home.Instance.CargarDatos();
            }
            else 
            {
                await DisplayAlert("Atención", "Sin Conexión a internet", "Reintentar");
                // After the alert is dismissed, the load starts again without being awaited, so it
                // keeps retrying until a connection check succeeds.
                GetPropiedad(IdPropiedad);
            }
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

    }
}
