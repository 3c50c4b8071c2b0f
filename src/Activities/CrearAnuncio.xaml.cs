/*
 * Runs a modal page where the user writes a notice with a title, description, category, contact
 * number and an optional photo, then posts it. The constructor wires every handler and starts
 * loading categories in the background. The category popup gets the loaded list as JSON, and
 * SelectCategoria sets the chosen category. Posting checks the connection and the required fields,
 * uploads the photo first if there is one, then publishes. The page closes on success and stays
 * open for a retry on failure.
 */
using Velvozo.DataAccess;
using Velvozo.DataGlobal;
using Velvozo.Models;
using Newtonsoft.Json;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Velvozo.Activities
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CrearAnuncio : ContentPage
    {
        /// <summary>
        /// Reassigned by each constructor, so it refers to the most recently created page; code
        /// elsewhere can reach SelectCategoria through it.
        /// </summary>
        public static CrearAnuncio Instance { get; set; }
        /// <summary>
        /// Decides whether the photo sheet offers "Eliminar" and whether posting uploads an image.
        /// </summary>
        private bool HasImage = false;
        /// <summary>
        /// One popup object is reused, so the same instance that was pushed can later be removed by
        /// reference.
        /// </summary>
        private PopUp_Loading loadingPage = new PopUp_Loading();
        /// <summary>
        /// The last photo taken or picked; only its Path is used, read from disk at posting time.
        /// </summary>
        private MediaFile File;
        public CrearAnuncio()
        {
            InitializeComponent();
            Instance = this;
            Descripcion.TextChanged += Descripcion_TextChanged;
            Titulo.TextChanged += Titulo_TextChanged;
            var tapGestureRecognizerCategoria = new TapGestureRecognizer();
            TxtCategoria.GestureRecognizers.Add(tapGestureRecognizerCategoria);
            tapGestureRecognizerCategoria.Tapped += TapGestureRecognizerCategoria_Tapped;
            BtnCrear.Clicked += BtnCrear_Clicked;
            var tapGestureRecognizerCerrar = new TapGestureRecognizer();
            TxtCerrar.GestureRecognizers.Add(tapGestureRecognizerCerrar);
            tapGestureRecognizerCerrar.Tapped += TapGestureRecognizerCerrar_Tapped;
            var tapGestureRecognizerImagen = new TapGestureRecognizer();
            TxtImagen.GestureRecognizers.Add(tapGestureRecognizerImagen);
            tapGestureRecognizerImagen.Tapped += TapGestureRecognizerImagen_Tapped;
            // Not awaited: the constructor returns while categories load, so CategoriaAnuncios
            // stays null until the fetch finishes.
            GetCategoriaAnuncios();
        }

        private async void TapGestureRecognizerImagen_Tapped(object sender, EventArgs e)
        {
            string action = string.Empty;
            // DisplayActionSheet returns the text of the tapped button, which the switch matches;
            // Cancelar or dismissing the sheet falls to default and changes nothing.
            if(HasImage == true)
            {
                action = await DisplayActionSheet("", "Cancelar",null, "Camara", "Galeria", "Eliminar");
            }
            else
            {
                action = await DisplayActionSheet("", "Cancelar", null, "Camara", "Galeria");
            }
            switch (action)
            {
                case "Camara":
                    // Both checks must pass; otherwise an alert is shown without awaiting and the
                    // handler returns.
                    if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                    {
                       DisplayAlert("No Camera", ":( No camera avaialble.", "OK");
                        return;
                    }
                    // Photos go into a "Test" directory and the album at quality 75, scaled so the
                    // longer side is at most 2000 pixels.
                    var mediaOptions = new StoreCameraMediaOptions()
                    {
                        Directory = "Test",
                        SaveToAlbum = true,
                        CompressionQuality = 75,
                        CustomPhotoSize = 50,
                        PhotoSize = PhotoSize.MaxWidthHeight,
                        MaxWidthHeight = 2000,
                        DefaultCamera = CameraDevice.Rear
                    };
                    var file =  await CrossMedia.Current.TakePhotoAsync(mediaOptions);
                    // A null result means the user backed out of the camera; the current image and
                    // flag stay as they were.
                    if (file == null)
                        return;
                    File = file;
                    ImgPub.Source = file.Path;
                    ImgPub.IsVisible = true;
                    HasImage = true;
                    break;
                case "Galeria":
                    if (!CrossMedia.Current.IsPickPhotoSupported)
                    {
                       DisplayAlert("Photos Not Supported", ":( Permission not granted to photos.", "OK");
                        return;
                    }
                    // Gallery picks are requested at PhotoSize.Small, so they are stored at a
                    // smaller size than camera shots.
                    var file2 =  await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
                    {
                        PhotoSize = PhotoSize.Small,
                    });
                    if (file2 == null)
                        return;
                    File = file2;
                    ImgPub.Source = file2.Path;
                    ImgPub.IsVisible = true;
                    HasImage = true;
                    break;
                case "Eliminar":
                    // Only hides the preview and clears the flag; with HasImage false, posting
                    // skips the upload.
                    ImgPub.IsVisible = false;
                    HasImage = false;
                    break;
                default:
                    break;
            }
        }

        private async void TapGestureRecognizerCerrar_Tapped(object sender, EventArgs e)
        {
            // Closes this page, which is shown modally.
            await Navigation.PopModalAsync();
        }

        private async void TapGestureRecognizerCategoria_Tapped(object sender, EventArgs e)
        {
            // The list goes to the popup as a JSON string; if categories haven't loaded yet, the
            // null list serializes as "null".
            PopUp_GenericList_V2 popUp_GenericList_V2 = new PopUp_GenericList_V2(Models.Enums.InvokerPopUpGeneric.CategoriaAnuncio, JsonConvert.SerializeObject(CategoriaAnuncios));
            await Navigation.PushPopupAsync(popUp_GenericList_V2);
        }

        /// <summary>
        /// Fills CategoriaAnuncios. With no connection or any exception, it alerts and calls itself
        /// again without awaiting, so it keeps retrying after each dismissed alert until a fetch
        /// succeeds.
        /// </summary>
        async Task GetCategoriaAnuncios()
        {
            try
            {
                if (await DataAccess.DataAccess.CheckForInternetConnection())
                {
                    // The loading popup is shown only around the fetch. If the fetch throws, it is
                    // removed before the retry alert.
                    await Navigation.PushPopupAsync(loadingPage);
                    CategoriaAnuncios = await DataAccess.DataAccess.GetCategoriasAnuncios();
                    await Navigation.RemovePopupPageAsync(loadingPage);
                }
                else
                {
                    await DisplayAlert("Atención", "Sin Conexión a internet", "Reintentar");
                    GetCategoriaAnuncios();
                }
            }
            catch (Exception)
            {
                await Navigation.RemovePopupPageAsync(loadingPage);
                await DisplayAlert("Atención", "Sin Conexión a internet", "Reintentar");
                GetCategoriaAnuncios();
            }
        }

        /// <summary>
        /// Stores the category that validation checks and that supplies IdCategoria. The label then
        /// reads "Categoria : " followed by the category name.
        /// </summary>
        public void SelectCategoria(CategoriaAnuncios CategoriaAnuncio)
        {
            CategoriaAnuncioSelected = CategoriaAnuncio;
            TxtCategoria.Text = "Categoria : " + CategoriaAnuncioSelected.Nombre;
        }

        /// <summary>
        /// Null until GetCategoriaAnuncios succeeds.
        /// </summary>
        List<CategoriaAnuncios> CategoriaAnuncios;
        /// <summary>
        /// Null until a category is chosen; while null, validation blocks posting.
        /// </summary>
        CategoriaAnuncios CategoriaAnuncioSelected;

        private async void BtnCrear_Clicked(object sender, EventArgs e)
        {
            // An async void handler, so exceptions that escape CrearAnuncioVerificacion are not
            // caught here.
            await CrearAnuncioVerificacion();
        }

        async Task CrearAnuncioVerificacion()
        {
            if (await DataAccess.DataAccess.CheckForInternetConnection())
            {
                // Unsubscribing here blocks a second tap from starting another post while this one
                // is still awaiting the network. It is re-added on the validation-failure path and
                // after a failed upload or publish; after a published notice the page closes.
                BtnCrear.Clicked -= BtnCrear_Clicked;
                bool Success = true;
                // Gets one line per missing field; an empty title and no category give two lines
                // in the alert.
                string errors = string.Empty;
                if (string.IsNullOrEmpty(Titulo.Text))
                {
                    Success = false;
                    errors += "- Es Necesario un titulo" + "\n";
                }
                if (string.IsNullOrEmpty(Descripcion.Text))
                {
                    Success = false;
                    errors += "- Es Necesario una descripción" + "\n";
                }
                if (CategoriaAnuncioSelected == null)
                {
                    Success = false;
                    errors += "- Es Necesario una categoria" + "\n";
                }
              
                if (Success)
                {
                    // Built from form fields plus the globally selected property and user.
                    // FechaPublicacion is local device time, and the contact number is not
                    // validated, so it can be empty.
                    Anuncio NewAnuncio = new Anuncio()
                    {
                        Titulo = Titulo.Text,
                        Descripcion = Descripcion.Text,                      
                        Activo = true,
                        IdPropiedad = UserDataGlobal.PropiedadSelComplete.Propiedad.Id,
                        FechaPublicacion = DateTime.Now,
                        IdCategoria = CategoriaAnuncioSelected.Id,   
                        IdUsuario = UserDataGlobal.Localusuario.Id,
                        NombreUsuario = UserDataGlobal.Localusuario.Nombre + " " + UserDataGlobal.Localusuario.Apellido,
                        BloqueApto = UserDataGlobal.PropiedadSelComplete.BloqueCasa.Nombre + " " + UserDataGlobal.PropiedadSelComplete.Propiedad.NombrePropiedad,
                        IdConjunto = UserDataGlobal.PropiedadSelComplete.Conjunto.Id,
                        CelularContacto = EdTxtContacto.Text,
                    };

                    bool result;
                    try
                    {
                        // The upload reply is parsed as a JSON string and stored as Imagen, so the
                        // photo must upload before publishing. If reading the file or the upload
                        // throws, publishing is skipped.
                        if (HasImage == true)
                        {
                            NewAnuncio.HasImage = HasImage;
                            byte[] bytes = System.IO.File.ReadAllBytes(File.Path);
                            NewAnuncio.Imagen = JsonConvert.DeserializeObject<string>(await DataAccess.DataAccess.UploadImage(new ByteArrayContent(bytes)));
                        }

                        result = await DataAccess.DataAccess.PublicarAnuncio(NewAnuncio);
                    }
                    catch (Exception)
                    {
                        // Any exception from reading, upload or publish is treated as a failed
                        // post.
                        result = false;
                    }
                    // On a failed upload or publish the page stays open, with a message, and the
                    // button is subscribed again so the user can retry.
                    if (result)
                    {
                        await Navigation.PopModalAsync();
                    }
                    else
                    {
                        BtnCrear.Clicked += BtnCrear_Clicked;
                        await DisplayAlert("Atención", "Intentalo más tarde", "Entendido");
                    }
                }
                else
                {
                    BtnCrear.Clicked += BtnCrear_Clicked;
                    await DisplayAlert("", errors, "Entendido");
                }

            }
            else
            {
                await DisplayAlert("Atención", "Sin Conexión a internet", "Reintentar");
                // The whole check restarts without awaiting after the user dismisses the alert,
                // and repeats while there is still no connection.
                CrearAnuncioVerificacion();
            }
        }

        private void Titulo_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Caps the title at 150 characters: pasting up to 160 trims the text to 150. Setting
            // Text raises TextChanged again, and that second pass takes the else branch and shows
            // "0".
            if (e.NewTextValue.Length > 150)
            {
                Titulo.Text = Titulo.Text.Substring(0, 150);
            }
            else
            {
                MaxTitle.Text = (150 - e.NewTextValue.Length).ToString();
            }
        }



        private void Descripcion_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Same rule for the description at 500 characters. The remaining-count label is
            // updated only in the else branch, so it is always set from text that is within the
            // limit.
            if (e.NewTextValue.Length > 500)
            {
                Descripcion.Text = Descripcion.Text.Substring(0, 500);
            }
            else
            {
                MaxDescription.Text = (500 - e.NewTextValue.Length).ToString();
            }
        }
    }
}
