/*
 * Picks the first screen from a saved user record. The constructor reads the "DataUser"
 * application property as JSON into UserDataGlobal.Localusuario, then opens Seleccionar_Propiedad
 * if the user's Id is nonzero and Inicio_Sesion otherwise. Every root page sits in a
 * NavigationPage with the same bar colors, and ClearNavigationAndGoToPage swaps the root the same
 * way through the static Instance.
 */
using Velvozo.DataGlobal;
using Velvozo.Models;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Velvozo.Activities;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Velvozo
{
    public partial class App : Application
    {
        /// <summary>
        /// Assigned in the constructor and null before it runs; other code uses it to reach
        /// ClearNavigationAndGoToPage.
        /// </summary>
        public static App Instance;
        public App()
        {
            Instance = this;
            InitializeComponent();
            if (Application.Current.Properties.ContainsKey("DataUser"))
            {
                // A stored null skips deserialization and falls through to the login page.
                if (Application.Current.Properties["DataUser"] != null)
                {
                    UserDataGlobal.Localusuario = JsonConvert.DeserializeObject<Usuario>(Application.Current.Properties["DataUser"] as string);
                    // An Id of 0 counts as no signed-in user.
                    if (UserDataGlobal.Localusuario.Id != 0)
                    {
                        MainPage = new NavigationPage(new Seleccionar_Propiedad()) { BarBackgroundColor = Color.FromHex("#203864"), BarTextColor = Color.White };

                    }
                    else
                    {
                        MainPage = new NavigationPage(new Inicio_Sesion()) { BarBackgroundColor = Color.FromHex("#203864"), BarTextColor = Color.White };

                    }

                }
                else
                    MainPage = new NavigationPage(new Inicio_Sesion()) { BarBackgroundColor = Color.FromHex("#203864"), BarTextColor = Color.White };


            }
            else
            {
                MainPage = new NavigationPage(new Inicio_Sesion()) { BarBackgroundColor = Color.FromHex("#203864"), BarTextColor = Color.White };

            }
        }

        /// <summary>
        /// Replacing MainPage drops the old navigation stack, so Back cannot return to earlier
        /// pages.
        /// </summary>
        public void ClearNavigationAndGoToPage(ContentPage page)
        {
            MainPage = new NavigationPage(page)
            {
                BarBackgroundColor = Color.FromHex("#203864"),
                BarTextColor = Color.White,
            };


        }

        protected override void OnStart()
        {
            // Starts App Center Analytics and Crashes with one key per platform.
            AppCenter.Start("android=ANDROID_APP_SECRET_PLACEHOLDER;" +
                       "ios=IOS_APP_SECRET_PLACEHOLDER", typeof(Analytics), typeof(Crashes));
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
