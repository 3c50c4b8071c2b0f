/*
 * Builds and submits a complaint or request from a form page. The constructor wires taps on each
 * label to a handler that opens a list popup. It also starts loading the themes and the blocks of
 * the current conjunto. The public Select methods take a chosen item, store it in
 * NewQuejaSolicitud, update the label text and reset any choice that depends on it: a new tipo
 * clears the tema, a new block clears the floor and apartment, and a new floor clears the
 * apartment. CrearPQR validates the form, sends the record and any images, closes the page and
 * hands the created item to QuejasSolicitudes.Instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Velvozo.DataAccess;
using Velvozo.DataGlobal;
using Velvozo.Models;
using Velvozo.Models.CustomModels;
using Velvozo.Models.Enums;
using Newtonsoft.Json;
using Plugin.Media.Abstractions;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Velvozo.Activities
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CrearQuejaSolicitud : ContentPage
    {
        /// <summary>
        /// Subset of Temas whose comma-separated Tipo list contains the selected tipo; rebuilt by
        /// SelectTipo and shown by the tema popup.
        /// </summary>
        List<Tema> TemasOptTipo = new List<Tema>();
        /// <summary>
        /// Set in the constructor, so it always refers to the most recently built page.
        /// </summary>
        public static CrearQuejaSolicitud Instance { get; set; }
        /// <summary>
        /// Collects every selection until submission, when CrearPQR replaces it with the object the
        /// server returns.
        /// </summary>
        QuejasSolicitude NewQuejaSolicitud;
        List<Tema> Temas;
        /// <summary>
        /// Images chosen for the request; the same list is handed to the images page and replaced
        /// by ImagenesSeleccionadas.
        /// </summary>
        List<MediaFile> ImgSelected = new List<MediaFile>();
        /// <summary>
        /// Blocks of the conjunto with their properties; loaded once and reused by the tower popup
        /// and the floor filter in SelectPiso.
        /// </summary>
        List<Bloques> dataBloques;
        /// <summary>
        /// Floors generated from the chosen block's NumPisos, not fetched.
        /// </summary>
        List<Pisos> Pisos;
        /// <summary>
        /// Properties of the chosen block on the chosen floor; listed by the apartment popup.
        /// </summary>
        List<Propiedad> PropiedadPiso;
        /// <summary>
        /// One popup instance, shown during both initial loading and submission.
        /// </summary>
        PopUp_Loading loadingPage = new PopUp_Loading();

        public CrearQuejaSolicitud()
        {
            InitializeComponent();
            Instance = this;
            NewQuejaSolicitud = new QuejasSolicitude();
            BtnCrear.Clicked += BtnCrear_Clicked;

            TapGestureRecognizer BtnTipoG = new TapGestureRecognizer();
            LblTipo.GestureRecognizers.Add(BtnTipoG);
            BtnTipoG.Tapped += (e, p) =>
            {
                BtnTipo_Clicked();
            };

            TapGestureRecognizer BtnTemaG = new TapGestureRecognizer();
            LblTema.GestureRecognizers.Add(BtnTemaG);
            BtnTemaG.Tapped += (e, p) =>
            {
                BtnTema_Clicked();
            };

            TapGestureRecognizer BloqueTorreSel = new TapGestureRecognizer();
            LblTorreBloque.GestureRecognizers.Add(BloqueTorreSel);
            BloqueTorreSel.Tapped += (e, p) =>
            {
                BtntorreBloque_Clicked();
            };

            TapGestureRecognizer PisoSel = new TapGestureRecognizer();
            LblPiso.GestureRecognizers.Add(PisoSel);
            PisoSel.Tapped += (e, p) =>
            {
                BtnPiso_Clicked();
            };

            TapGestureRecognizer IdApto = new TapGestureRecognizer();
            LblNumApto.GestureRecognizers.Add(IdApto);
            IdApto.Tapped += (e, p) =>
            {
                BtnNumApto_Clicked();
            };

            TapGestureRecognizer AgIMgSel = new TapGestureRecognizer();
            LblAgregarImagen.GestureRecognizers.Add(AgIMgSel);
            AgIMgSel.Tapped += (e, p) =>
            {
                BtnAgregarImagen_Clicked();
            };
            // Not awaited, so the constructor returns before loading finishes; Temas and
            // dataBloques stay null until the calls complete.
            GetAllTemasPropiedades();

            TapGestureRecognizer CerraModal = new TapGestureRecognizer();
            TxtCerrar.GestureRecognizers.Add(CerraModal);
            CerraModal.Tapped += TapGestureRecognizerCerrar_Tapped;
        }
        async void TapGestureRecognizerCerrar_Tapped(object sender, EventArgs e)
        {
            await this.Navigation.PopModalAsync();
        }
        async void BtnAgregarImagen_Clicked()
        {
            // Passes the live ImgSelected list so the images page starts from the current
            // selection.
            await Navigation.PushModalAsync(new QuejasSolicitudesImagenes(ImgSelected));
        }

        async void BtnCrear_Clicked(object sender, EventArgs e)
        {
            await CrearPQR();
        }

        /// <summary>
        /// Checks run in order (connection, non-zero Tipo, non-empty comment), and each failure
        /// only shows an alert. Success needs a non-null reply with a non-zero Id.
        /// </summary>
        async Task CrearPQR()
        {
            if (await DataAccess.DataAccess.CheckForInternetConnection())
            {
                if (NewQuejaSolicitud.Tipo != 0)
                {
                    if (!string.IsNullOrEmpty(EdTxtComentarios.Text))
                    {
                        // The loading popup appears only after validation passes, so validation
                        // alerts never stack on top of it.
                        await Navigation.PushPopupAsync(loadingPage);

                        NewQuejaSolicitud.Persona = EdTxtPersona.Text;
                        NewQuejaSolicitud.Comentario = EdTxtComentarios.Text;
                        NewQuejaSolicitud.FechaCreacion = DateTime.Now;
                        // Joins the selected property's name and its block name with a space; both
                        // come from the global selection, not the form's block and floor pickers.
                        NewQuejaSolicitud.NombreApto = UserDataGlobal.PropiedadSelComplete.Propiedad.NombrePropiedad + " " + UserDataGlobal.PropiedadSelComplete.BloqueCasa.Nombre;
                        NewQuejaSolicitud.IdPropiedad = UserDataGlobal.PropiedadSelComplete.Propiedad.Id;
                        NewQuejaSolicitud.IdConjunto = UserDataGlobal.PropiedadSelComplete.Conjunto.Id;

                        // The returned object replaces the local one, so the image records below
                        // take their IdPQR from the server-assigned id. When it is null, no image is
                        // sent and the null check further down answers.
                        NewQuejaSolicitud = await DataAccess.DataAccess.CrearQueja(NewQuejaSolicitud);

                        if (NewQuejaSolicitud != null && ImgSelected != null && ImgSelected.Count > 0)
                        {
                            var FotosPQR = new List<ImagenesPQR>();
                            foreach (var img in ImgSelected)
                            {
                                // Each file is read fully into memory and uploaded one at a time.
                                // The upload reply is a JSON-encoded string, which is deserialized
                                // to get the stored URL.
                                var bytesImg = File.ReadAllBytes(img.Path);
                                FotosPQR.Add(new ImagenesPQR
                                {
                                    IdPQR = NewQuejaSolicitud.Id,
                                    UrlImagen = JsonConvert.DeserializeObject<string>(await DataAccess.DataAccess.UploadImage(new ByteArrayContent(bytesImg)))
                                });
                            }
                            // All image records are sent in one call after every upload has
                            // finished.
                            await DataAccess.DataAccess.ImagenesQueja(FotosPQR);
                        }
                        // The loading popup is removed before any result alert, so the alert is
                        // not hidden behind it.
                        await Navigation.RemovePopupPageAsync(loadingPage);


                        if (NewQuejaSolicitud != null)
                        {
                            if (NewQuejaSolicitud.Id != 0)
                            {

                                // The modal closes first, then the list page receives the created
                                // request.
                                await Navigation.PopModalAsync();
                                QuejasSolicitudes.Instance.PopUpCreacionDeQueja(NewQuejaSolicitud);
                            }
                            else
                                await DisplayAlert("Atención", "Intentalo más tarde", "Entendido");
                        }
                        else
                            await DisplayAlert("Atención", "Intentalo más tarde", "Entendido");
                    }
                    else
                        await DisplayAlert("Atención", "El Comentario es obligatorio", "Entendido");
                }
                else
                    await DisplayAlert("Atención", "El tipo de queja o solicitud es obligatorio", "Entendido");
            }
            else
            {
                // After the alert is dismissed, the method calls itself again, so the connection
                // check repeats until it passes.
                await DisplayAlert("Atención", "Sin Conexión a internet", "Reintentar");
                CrearPQR();
            }
        }
        async void BtnNumApto_Clicked()
        {
            // Piso is nullable and 0 means unset; the apartment list depends on a floor being
            // chosen.
            if (NewQuejaSolicitud.Piso != null && NewQuejaSolicitud.Piso != 0)
            {
                var PPropiedad = new PopUp_ListaPropiedades(PropiedadPiso);
                await Navigation.PushPopupAsync(PPropiedad);
            }
            else
                await DisplayAlert("Atención", "Selecciona bloque o torre", "Entendido");
        }

        async void BtnPiso_Clicked()
        {
            // Floors exist only after a block is chosen, because SelectBloques builds the Pisos
            // list.
            if (NewQuejaSolicitud.BloqueCasa != null && NewQuejaSolicitud.BloqueCasa != 0)
            {
                // The list is serialized to JSON, and the InvokerPopUpGeneric value marks which
                // selection the popup is for.
                var PopUpPisos = new PopUp_GenericList_V2(InvokerPopUpGeneric.QRPiso, JsonConvert.SerializeObject(Pisos));
                await Navigation.PushPopupAsync(PopUpPisos);
            }
            else
                await DisplayAlert("Atención", "Selecciona bloque o torre", "Entendido");
        }

        async void BtntorreBloque_Clicked()
        {

            // No precondition: dataBloques is loaded with the page.
            var PopUpTorreBloque = new PopUp_GenericList_V2(InvokerPopUpGeneric.QRTorreBloque, JsonConvert.SerializeObject(dataBloques));
            await Navigation.PushPopupAsync(PopUpTorreBloque);
        }

        async void BtnTema_Clicked()
        {
            if (NewQuejaSolicitud.Tipo != 0)
            {
                var PopUpTema = new PopUp_GenericList_V2(InvokerPopUpGeneric.QRTema, JsonConvert.SerializeObject(TemasOptTipo));
                await Navigation.PushPopupAsync(PopUpTema);
            }
            else
                await DisplayAlert("Atención", "Selecciona tipo de queja o solicitud", "Entendido");
        }

        async void BtnTipo_Clicked()
        {
            // Tipos are fetched again on every tap rather than cached.
            var Tipos = await DataAccess.DataAccess.GetTiposQuejasSolicitudes();
            var PopUpTipo = new PopUp_GenericList_V2(InvokerPopUpGeneric.QRTipo, JsonConvert.SerializeObject(Tipos));
            await Navigation.PushPopupAsync(PopUpTipo);
        }
        async Task GetAllTemasPropiedades()
        {
            if (await DataAccess.DataAccess.CheckForInternetConnection())
            {
                await Navigation.PushPopupAsync(loadingPage);
                Temas = await DataAccess.DataAccess.GetTemasQuejasSolicitudes();
                dataBloques = await DataAccess.DataAccess.GetPropiedadesxConjunto(UserDataGlobal.PropiedadSelComplete.Conjunto.Id);
                await Navigation.RemovePopupPageAsync(loadingPage);
            }
            else
            {
                await DisplayAlert("Atención", "Sin Conexión a internet", "Reintentar");
                GetAllTemasPropiedades();
            }
        }

        public void SelectTema(Tema TemaSelected)
        {
            NewQuejaSolicitud.Tema = TemaSelected.Id;
            NewQuejaSolicitud.TemaNombre = TemaSelected.Nombre;
            TxtTema.Text = "Tema de la queja: " + TemaSelected.Nombre;
        }

        /// <summary>
        /// Choosing a tipo clears the tema and rebuilds TemasOptTipo, because themes are valid only
        /// for certain tipos.
        /// </summary>
        public void SelectTipo(Tipo TipoSelected)
        {
            NewQuejaSolicitud.Tipo = TipoSelected.Id;
            NewQuejaSolicitud.TipoNombre = TipoSelected.Nombre;
            TxtTipo.Text = "Tipo de queja: " + TipoSelected.Nombre;
            TxtTema.Text = "Tema de la queja";
            NewQuejaSolicitud.Tema = 0;
            TemasOptTipo = new List<Tema>();
            foreach (var TemA in Temas)
            {
                // Tema.Tipo holds comma-separated ids matched exactly. For example, "1,3" matches
                // tipo 1 or 3, but not 13.
                var Tipo = TemA.Tipo.Split(',').Where(p => p == NewQuejaSolicitud.Tipo.ToString()).FirstOrDefault();
                if (Tipo != null)
                {
                    TemasOptTipo.Add(TemA);
                }
            }
            // The tema label is hidden when no theme applies to this tipo.
            if (TemasOptTipo.Count == 0)
                LblTema.IsVisible = false;
            else
                LblTema.IsVisible = true;

            // Only tipo Id 1 shows the block, floor and apartment pickers. Switching to another
            // tipo hides them but keeps any BloqueCasa, Piso or NumAptoCasa already chosen.
            if (TipoSelected.Id == 1)
            {
                LblTorreBloque.IsVisible = true;
                LblPiso.IsVisible = true;
                LblNumApto.IsVisible = true;
            }
            else
            {
                LblTorreBloque.IsVisible = false;
                LblPiso.IsVisible = false;
                LblNumApto.IsVisible = false;
            }

        }

        public void ImagenesSeleccionadas(List<MediaFile> Imagenes)
        {
            // Takes the new list reference; the label shows the count, e.g. three images give
            // "Agregar imagen (3)".
            ImgSelected = Imagenes;
            TxtAgregarImagen.Text = "Agregar imagen (" + ImgSelected.Count + ")";
        }
        public void SelectBloques(Bloques BloqueSelected)
        {
            // A new block invalidates the floor and apartment, so both values and labels are reset
            // here.
            NewQuejaSolicitud.BloqueCasa = BloqueSelected.Id;
            TxtTorreBloque.Text = "Torre o bloque: " + BloqueSelected.Nombre;
            TxtPiso.Text = "Piso";
            NewQuejaSolicitud.Piso = 0;
            PropiedadPiso = new List<Propiedad>();
            TxtNumApto.Text = "Numero apartamento";
            // CrearPQR sets IdPropiedad from the global selection on submit, so this reset does
            // not reach the server.
            NewQuejaSolicitud.IdPropiedad = 0;

            Pisos = new List<Pisos>();

            // Loop runs from 1 through NumPisos, so a block with NumPisos = 5 offers floors 1 to
            // 5; NumPisos of 0 or less leaves the list empty.
            for (int i = 1; i <= BloqueSelected.NumPisos; i++)
            {
                Pisos.Add(new Pisos { Id = i, Nombre = "Piso " + i });
            }
        }

        /// <summary>
        /// A new floor resets the apartment and refilters the properties.
        /// </summary>
        public void SelectPiso(Pisos PisoSelected)
        {
            NewQuejaSolicitud.Piso = PisoSelected.Id;
            TxtPiso.Text = "Piso: " + PisoSelected.Nombre;
            NewQuejaSolicitud.IdPropiedad = 0;
            TxtNumApto.Text = "Numero apartamento";
            PropiedadPiso = new List<Propiedad>();
            // Finds the chosen block in dataBloques, then keeps its properties on the chosen
            // floor. For example, block 2 and floor 3 give the properties of block 2 whose Piso is
            // 3.
            PropiedadPiso = dataBloques.Where(p => p.Id == NewQuejaSolicitud.BloqueCasa).FirstOrDefault().Propiedad.Where(p => p.Piso == NewQuejaSolicitud.Piso).ToList();
        }

        public void SelectApto(Propiedad PropiedadSelected)
        {
            // Stores the property Id in NumAptoCasa, while the label shows the readable
            // NumPropiedad.
            NewQuejaSolicitud.NumAptoCasa = PropiedadSelected.Id;
            TxtNumApto.Text = "Numero apartamento : " + PropiedadSelected.NumPropiedad;
        }
    }
}
