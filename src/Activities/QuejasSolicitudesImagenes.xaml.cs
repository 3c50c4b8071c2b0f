/*
 * Lets the user build the list of photos for a complaint or request before handing it back. The
 * constructor copies the incoming list into an ObservableCollection that is bound to LvImagenes,
 * so every add and remove shows in the list straight away. Tapping TxtAgregar appends a photo from
 * the camera or the gallery, and tapping a row offers to delete it. BtnListo passes a copy of the
 * collection to CrearQuejaSolicitud.Instance and closes the modal page, so that instance must
 * already be set when the button is pressed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Velvozo.Activities
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuejasSolicitudesImagenes : ContentPage
    {
        /// <summary>
        /// Bound collection that every handler edits; the caller only sees its contents when
        /// BtnListo is pressed.
        /// </summary>
        ObservableCollection<MediaFile> Imagenes;

        /// <summary>
        /// Shows the pictures already chosen for the complaint or request; "Listo" hands the list
        /// back to CrearQuejaSolicitud.
        /// </summary>
        public QuejasSolicitudesImagenes(List<MediaFile> ImagenesSeleccionadas)
        {
            InitializeComponent();
            // Copies the caller's items rather than wrapping the list, so leaving the page by any
            // route other than BtnListo hands nothing back.
            Imagenes = new ObservableCollection<MediaFile>(ImagenesSeleccionadas);
            LvImagenes.ItemsSource = Imagenes;
            LvImagenes.ItemTapped += LvImagenes_ItemTapped;
            var tapGestureRecognizerAgregar = new TapGestureRecognizer();
            TxtAgregar.GestureRecognizers.Add(tapGestureRecognizerAgregar);
            tapGestureRecognizerAgregar.Tapped += TapGestureRecognizerAgregar_Tapped;
            BtnListo.Clicked += BtnListo_Clicked;
        }

        private async void TapGestureRecognizerAgregar_Tapped(object sender, EventArgs e)
        {
            MediaFile file = null;
            // The sheet returns the text of the chosen button; "Cancelar" or a dismissed sheet
            // matches no case, so file stays null.
            switch (await DisplayActionSheet("", "Cancelar", null, "Camara", "Galeria"))
            {
                case "Camara":
                    // Camera shots are also saved to the album, with the longer side capped at
                    // 2000 pixels and a JPEG quality of 75.
                    file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                    {
                        Directory = "Test",
                        SaveToAlbum = true,
                        CompressionQuality = 75,
                        CustomPhotoSize = 50,
                        PhotoSize = PhotoSize.MaxWidthHeight,
                        MaxWidthHeight = 2000,
                        DefaultCamera = CameraDevice.Rear
                    });
                    break;
                case "Galeria":
                    // Gallery picks are shrunk to the plugin's Small size.
                    file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions { PhotoSize = PhotoSize.Small });
                    break;
            }
            // A null file means the user cancelled.
            if (file != null)
                Imagenes.Add(file);
        }

        private async void LvImagenes_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // ItemTapped can arrive with no item, and the cast below would then have nothing to
            // remove.
            if (e.Item == null)
                return;
            if (await DisplayActionSheet("", "Cancelar", null, "Eliminar") == "Eliminar")
                Imagenes.Remove((MediaFile)e.Item);
            // Clears the highlight left by the tap, whether or not the row was deleted.
            LvImagenes.SelectedItem = null;
        }

        private async void BtnListo_Clicked(object sender, EventArgs e)
        {
            // ToList hands over a snapshot, so later edits to Imagenes don't reach the caller.
            CrearQuejaSolicitud.Instance.ImagenesSeleccionadas(Imagenes.ToList());
            await Navigation.PopModalAsync();
        }
    }
}
