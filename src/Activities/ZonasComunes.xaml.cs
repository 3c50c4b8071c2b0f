/*
 * Runs a step-by-step booking form for a common zone. The user picks a zone, then a start date,
 * start hour, end date and end hour; each pick shows the next label and resets the texts of the
 * later steps. Tapping a label opens a popup (zone list, calendar or hour list) built from the
 * zone's rules and from the occupation list fetched when the zone is chosen. The public Select
 * methods write the picked values into the shared NewReserva, where DateTime.MinValue marks a date
 * not yet chosen and gates the later steps. After an end hour the price is computed and the
 * reserve button appears; pressing it sends the booking.
 */
using Velvozo.DataAccess;
using Velvozo.DataGlobal;
using Velvozo.Models;
using Velvozo.Models.CustomModels;
using Velvozo.Models.Enums;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Velvozo.Activities
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ZonasComunes : ContentPage
    {
        /// <summary>
        /// Number format used only for the price on the reserve button: dot as group separator and
        /// no decimals, so 150000 prints as "150.000".
        /// </summary>
        NumberFormatInfo nfi;
        /// <summary>
        /// Set to the most recently constructed page, so other pages can reach its public Select
        /// methods.
        /// </summary>
        public static ZonasComunes Instance;
        /// <summary>
        /// Booking being built step by step; its start and end dates stay at DateTime.MinValue
        /// until the matching pick is made.
        /// </summary>
        public Reserva NewReserva;
        ZonasComune ZonaComunSelected;
        /// <summary>
        /// Occupations of the selected zone, loaded in SelectZona and read by every date and hour
        /// handler to block busy days and hours.
        /// </summary>
        List<FechaReservaZonasComune> OcupacionZona;
        /// <summary>
        /// One loading popup shared by every handler, pushed while a popup is prepared and removed
        /// afterwards.
        /// </summary>
        PopUp_Loading loadingPage = new PopUp_Loading();

        public ZonasComunes()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "Back");
            Instance = this;
            NewReserva = new Reserva();
            // MinValue is the "not chosen" marker tested by the handlers and by
            // BtnReservar_Clicked.
            NewReserva.FechaInicio = DateTime.MinValue;
            NewReserva.FechaFin = DateTime.MinValue;
            //Sacar formato de moneda sin símbolo
            var cultureInfo = new CultureInfo("en-US", false);
            // Comes from a CultureInfo created with user overrides off, so the en-US defaults are
            // changed here, not the device's settings.
            nfi = cultureInfo.NumberFormat;
            nfi.NumberDecimalSeparator = ".";
            nfi.CurrencyGroupSeparator = ".";
            nfi.NumberGroupSeparator = ".";
            nfi.NumberDecimalDigits = 0;
            
            var TapZona = new TapGestureRecognizer();
            LblZona.GestureRecognizers.Add(TapZona);
            TapZona.Tapped += (e, p) => BtnSelectZona_Clicked();

            var TapFechaInicio = new TapGestureRecognizer();
            LblFechaInicio.GestureRecognizers.Add(TapFechaInicio);
            TapFechaInicio.Tapped += (e, p) => BtnFechaInicio_Clicked();

            var TapHoraInicio = new TapGestureRecognizer();
            LblHoraInicio.GestureRecognizers.Add(TapHoraInicio);
            TapHoraInicio.Tapped += (e, p) => BtnHoraInicio_Clicked();

            var TapHoraFin = new TapGestureRecognizer();
            LblHoraFin.GestureRecognizers.Add(TapHoraFin);
            TapHoraFin.Tapped += (e, p) => BtnHoraFin_Clicked();

            var TapFechaFin = new TapGestureRecognizer();
            LblFechaFin.GestureRecognizers.Add(TapFechaFin);
            TapFechaFin.Tapped += (e, p) => BtnFechaFin_Clicked();

            // Only the zone label stays active at first; SelectZona shows the start date label and
            // each later step shows the next one.
            LblFechaFin.IsVisible = false;
            LblHoraFin.IsVisible = false;
            LblHoraInicio.IsVisible = false;
            LblFechaInicio.IsVisible = false;
            var TapCondiciones = new TapGestureRecognizer();
            LblCondiciones.GestureRecognizers.Add(TapCondiciones);
            TapCondiciones.Tapped += (e, p) => BtnCondiciones_Clicked();


            BtnReservar.Clicked += BtnReservar_Clicked;
            // Hidden until SelectHoraFin has priced the booking.
            BtnReservar.IsVisible = false;
        }



        private async void BtnReservar_Clicked(Object sender, EventArgs e)
        {
            
            // Both dates must have been picked; the start and end hours replace these dates with
            // full date-times in SelectHoraInicio and SelectHoraFin.
            if(NewReserva.FechaFin != DateTime.MinValue && NewReserva.FechaInicio != DateTime.MinValue)
            {
                NewReserva.IdPropiedad = UserDataGlobal.PropiedadSelComplete.Propiedad.Id;
                NewReserva.NombrePropiedad = UserDataGlobal.PropiedadSelComplete.Propiedad.NombrePropiedad+" "+ UserDataGlobal.PropiedadSelComplete.BloqueCasa.Nombre;
                // Drops minutes and seconds so the booking covers whole hours, e.g. 10:37:12
                // becomes 10:00:00.
                NewReserva.FechaInicio = new DateTime(NewReserva.FechaInicio.Year, NewReserva.FechaInicio.Month, NewReserva.FechaInicio.Day, NewReserva.FechaInicio.Hour, 0, 0);
                NewReserva.FechaFin = new DateTime(NewReserva.FechaFin.Year, NewReserva.FechaFin.Month, NewReserva.FechaFin.Day, NewReserva.FechaFin.Hour, 0, 0);
                NewReserva.Comentario = Comentario.Text;
                NewReserva.IdUsuarioReserva = UserDataGlobal.Localusuario.Id;

            

                // The created booking comes back from the server; an Id of 0 is taken as not
                // created and leaves the page open with no message.
                var ReservaCreada = await DataAccess.DataAccess.CreateReserva(NewReserva);

                if(ReservaCreada.Id != 0)
                {
                   
                    // Leaves this page and lets the home page show the created booking.
                    Navigation.PopAsync();
                    Fragment_Home.Instance.PopUpReserva(ReservaCreada);
                }

            }
            else
            {
                await DisplayAlert("Atención", "Es necesario completar todos los campos", "Entendido");
            }
        }



        private async void BtnCondiciones_Clicked()
        {
            if (ZonaComunSelected != null)
            {
                // The loading popup covers the time spent building the conditions popup and is
                // removed once that popup is on screen.
                await Navigation.PushPopupAsync(loadingPage);
                PopUpCondicionesZonasComunes popUpCondicionesZonasComunes = new PopUpCondicionesZonasComunes(ZonaComunSelected);
                await Navigation.PushPopupAsync(popUpCondicionesZonasComunes);
                await Navigation.RemovePopupPageAsync(loadingPage);
            }
            else
            {
                await DisplayAlert("Atención", "Es necesario seleccionar una zona", "Entendido");
            }
        }






        /// <summary>
        /// Loads the zones of the selected property's complex, retrying through recursion until a
        /// connection is found.
        /// </summary>
        private async Task<List<ZonasComune>> GetZonas()
        {
            // With no connection, an alert is shown and the zones are asked for again once it is
            // dismissed.
            if (await DataAccess.DataAccess.CheckForInternetConnection())
            {
                return await DataAccess.DataAccess.GetZonas(UserDataGlobal.PropiedadSelComplete.Conjunto.Id);
            }
            else
            {
                await DisplayAlert("Atención", "Sin Conexión a internet", "Reintentar");
                return await GetZonas();
            }
        }



        /// <summary>
        /// Receives the chosen zone, stores it in NewReserva and loads its occupations before the
        /// date steps can use them.
        /// </summary>
        public async void SelectZona(ZonasComune zonasComunes)
        {
            NewReserva.IdZona = zonasComunes.Id;
            NewReserva.NombreZona = zonasComunes.Nombre;
            ZonaComunSelected = zonasComunes;
            TxtZona.Text = zonasComunes.Nombre;
            OcupacionZona = await DataAccess.DataAccess.GetOcupacionZonas(zonasComunes.Id);
            LblFechaInicio.IsVisible = true;
            // Choosing a zone again restarts the form: only the start date label is shown and
            // every later text and the button are reset.
            LblHoraInicio.IsVisible = false;
            LblFechaFin.IsVisible = false;
            LblHoraFin.IsVisible = false;
            TxtFechaInicio.Text = "Selecciona una fecha de Inicio";
            TxtHoraInicio.Text = "Selecciona una hora de Inicio";
            TxtFechaFin.Text = "Selecciona una fecha de fin";
            TxtHoraFin.Text = "Selecciona una hora de fin";
            BtnReservar.Text = "Reservar";
            BtnReservar.IsVisible = false;

        }

        /// <summary>
        /// Ignored until a start date exists; the whole picked date-time replaces FechaInicio, so
        /// it carries the start hour from here on.
        /// </summary>
        public void SelectHoraInicio(DateTime HoraInicio)
        {
            if(NewReserva.FechaInicio != DateTime.MinValue)
            {
                TxtHoraInicio.Text = "Hora Inicio\n" + HoraInicio.ToString("HH:mm");
                NewReserva.FechaInicio = HoraInicio;
                LblFechaFin.IsVisible = true;
                LblHoraFin.IsVisible = false;
                BtnReservar.IsVisible = false;
                TxtFechaFin.Text = "Selecciona una fecha de fin";
                TxtHoraFin.Text = "Selecciona una hora de fin";
                BtnReservar.Text = "Reservar";
            }
            
        }

        /// <summary>
        /// Ignored until an end date exists; FechaFin is replaced by the picked date-time, and the
        /// price follows from the hours between start and end.
        /// </summary>
        public void SelectHoraFin(DateTime HoraFin)
        {
            if (NewReserva.FechaFin != DateTime.MinValue)
            {
                TxtHoraFin.Text = "Hora fin\n" + HoraFin.ToString("HH:mm");
                NewReserva.FechaFin = HoraFin;
                // Whole days count as hours too, e.g. 10:00 on one day to 13:00 the next day gives
                // 27 hours.
                double horas = (NewReserva.FechaFin - NewReserva.FechaInicio).TotalHours;
                // Price is hourly price times hours, e.g. 3 hours at 20000 gives 60000, shown as
                // "Reservar por $60.000".
                NewReserva.ValorAlquiler = ZonaComunSelected.PrecioHora * horas;
                BtnReservar.Text = "Reservar por $"+(NewReserva.ValorAlquiler.ToString("N", nfi));
                BtnReservar.IsVisible = true;

            }
            
        }

        /// <summary>
        /// Takes the picked start date with no check and clears every later step, so a new start
        /// date needs new hours and a new end.
        /// </summary>
        public void SelectFechaInicio(DateTime FechaInicio)
        {
            
            
                TxtFechaInicio.Text = "Fecha inicio\n" + FechaInicio.ToString("MMM dd yyyy");
                NewReserva.FechaInicio = FechaInicio;
                LblHoraInicio.IsVisible = true;

                LblFechaFin.IsVisible = false;
                LblHoraFin.IsVisible = false;
                BtnReservar.IsVisible = false;
                TxtHoraInicio.Text = "Selecciona una hora de Inicio";
                TxtFechaFin.Text = "Selecciona una fecha de fin";
                TxtHoraFin.Text = "Selecciona una hora de fin";
                BtnReservar.Text = "Reservar";
            

        }

        /// <summary>
        /// Applied only once a start date exists; it clears the end hour, which must be picked
        /// again to price the booking.
        /// </summary>
        public void SelectFechaFin(DateTime FechaFin)
        {
            if(NewReserva.FechaInicio != DateTime.MinValue)
            {

                TxtFechaFin.Text = "Fecha fin\n" + FechaFin.ToString("MMM dd yyyy");
                NewReserva.FechaFin = FechaFin;

                LblHoraFin.IsVisible = true;
                BtnReservar.IsVisible = false;
                TxtHoraFin.Text = "Selecciona una hora de fin";
                BtnReservar.Text = "Reservar";
            }
            
        }

        private async void BtnSelectZona_Clicked()
        {
            await Navigation.PushPopupAsync(loadingPage);
            // The loading popup stays up through GetZonas, including any no-connection retries.
            List<ZonasComune> Zonas = await GetZonas();
            await Navigation.RemovePopupPageAsync(loadingPage);
            PopUp_ZonasComunes ListaZonasPopup = new PopUp_ZonasComunes(Zonas);
            await Navigation.PushPopupAsync(ListaZonasPopup);
        }

        private async void BtnFechaInicio_Clicked()
        {
            if(NewReserva.IdZona != 0)
            {
                await Navigation.PushPopupAsync(loadingPage);
                // Days marked as busy all day, one entry per date even when several occupations
                // share it, are handed to the calendar as blocked days.
                List<DateTime> FechasOcupadas = OcupacionZona.Where(p => p.AllDate == true).GroupBy(p => p.Fecha.Date).Select(p => p.Key).ToList();
                PopUpCalendarioV2 popUpCalendario = new PopUpCalendarioV2(InvokerCalendar.Fechainicio, ZonaComunSelected, null, null,FechasOcupadas);
                await Navigation.PushPopupAsync(popUpCalendario);
                await Navigation.RemovePopupPageAsync(loadingPage);
            }
            else
            {
                await DisplayAlert("Atención", "Es necesario seleccionar una zona", "Entendido");
            }
        }

        /// <summary>
        /// Builds the list of free start hours for the start date, one slot per hour, and opens it
        /// in an hour popup.
        /// </summary>
        private async void BtnHoraInicio_Clicked()
        {
            if(NewReserva.FechaInicio != DateTime.MinValue)
            {
                // Slots start at the opening hour, or at midnight when the zone has none.
                DateTime HoraCiclo = NewReserva.FechaInicio.Date;

                if (ZonaComunSelected.HoraApertura != null)
                    HoraCiclo = HoraCiclo.AddHours(ZonaComunSelected.HoraApertura.Value.Hour);

                List<HorasAlquiler> Items = new List<HorasAlquiler>();

                // Only occupations on the start date are checked for start hours.
                var HorasOcupadasDiaActual = OcupacionZona.Where(p => p.Fecha.Date == NewReserva.FechaInicio.Date).ToList();
                
                // Loop bound (exclusive): one hour past the closing hour, so the closing hour
                // itself is offered, e.g. closing 22 gives slots up to 22:00; with no closing hour
                // the whole day up to midnight.
                var DateMaxEvaluate = NewReserva.FechaInicio.Date;
                if (ZonaComunSelected.HoraCierre != null)
                {
                    DateMaxEvaluate = DateMaxEvaluate.AddHours(ZonaComunSelected.HoraCierre.Value.Hour);
                    DateMaxEvaluate = DateMaxEvaluate.AddHours(1);
                }
                else
                {
                    DateMaxEvaluate = DateMaxEvaluate.AddDays(1);
                }


                // A do-while always makes at least one slot, even when the opening hour is not
                // before the bound.
                do
                {
                    HorasAlquiler HoraAlquiler = new HorasAlquiler();
                    HoraAlquiler.hora = HoraCiclo;
                    HoraAlquiler.seleccionadoFin = false;
                    HoraAlquiler.seleccionadoInicio = false;

                    // A slot is busy when an occupation falls exactly on that hour.
                    if (HorasOcupadasDiaActual.Where(p => p.Fecha == HoraAlquiler.hora).FirstOrDefault() != null)
                    {
                        HoraAlquiler.reservado = true;

                    }
                    else if (ZonaComunSelected.TiempoMinimoAlq.HasValue)
                    {
                        // Every hour after this slot up to TiempoMinimoAlq hours later is checked
                        // against occupations.
                        var HourWithminDate = HoraCiclo.AddHours(ZonaComunSelected.TiempoMinimoAlq.Value);
                        // With a 2 hour minimum and an occupation at 12:00, the 10:00 and 11:00
                        // slots are blocked, since 12:00 lies within the two hours after them.
                        if (HorasOcupadasDiaActual.Where(p => p.Fecha > HoraCiclo && p.Fecha <= HourWithminDate).FirstOrDefault() != null)
                        {
                            HoraAlquiler.reservado = true;

                        }
                        else
                        {
                            // Latest start that still leaves the minimum before the bound, e.g.
                            // bound 23:00 and minimum 2 gives 21:00, so 22:00 is dropped.
                            var HourWithMaxTimeDate = DateMaxEvaluate.AddHours(-ZonaComunSelected.TiempoMinimoAlq.Value);

                            if (HoraCiclo > HourWithMaxTimeDate)
                            {
                                HoraAlquiler.reservado = true;
                            }
                            else
                            {
                                HoraAlquiler.reservado = false;
                                // Only free slots go into the list; slots marked reservado are
                                // left out rather than shown as taken.
                                Items.Add(HoraAlquiler);
                            }
                        }

                    }
                    else
                    {
                        HoraAlquiler.reservado = false;
                        Items.Add(HoraAlquiler);
                    }
                    HoraCiclo = HoraCiclo.AddHours(1);
                } while (HoraCiclo < DateMaxEvaluate);

                // The loading popup is pushed only after the slots are built and covers just the
                // popup creation.
                await Navigation.PushPopupAsync(loadingPage);
                PopUp_ListaHoras Popup = new PopUp_ListaHoras(Items, InvokerHoras.HoraInicio);
                await Navigation.PushPopupAsync(Popup);
                await Navigation.RemovePopupPageAsync(loadingPage);
            }
            else
            {
                await DisplayAlert("Atención", "Es necesario seleccionar fecha de Inicio", "Entendido");
            }
           
        }


        /// <summary>
        /// Opens the calendar for the end date, passing the start date-time, the all-day busy days
        /// and the next occupation after the start.
        /// </summary>
        private async void BtnFechaFin_Clicked()
        {
            if (NewReserva.IdZona != 0)
            {
                await Navigation.PushPopupAsync(loadingPage);
                List<DateTime> FechasOcupadas = OcupacionZona.Where(p => p.AllDate == true).GroupBy(p => p.Fecha.Date).Select(p => p.Key).ToList();
                DateTime? NextTimeOcupated = null;
                if(OcupacionZona != null && OcupacionZona.Count > 0)
                {
                    // Earliest occupation strictly after the start date-time, so with a start hour
                    // set it is the first busy hour after it.
                    var NextFechaMinor = OcupacionZona.Where(p => p.Fecha > NewReserva.FechaInicio).OrderBy(p => p.Fecha).FirstOrDefault();
                    if(NextFechaMinor != null)
                    {
                        NextTimeOcupated = NextFechaMinor.Fecha;
                    }
                }

                PopUpCalendarioV2 popUpCalendario = new PopUpCalendarioV2(InvokerCalendar.FechaFin, ZonaComunSelected, NewReserva.FechaInicio, NextTimeOcupated, FechasOcupadas);
                await Navigation.PushPopupAsync(popUpCalendario);
                await Navigation.RemovePopupPageAsync(loadingPage);
            }
            else
            {
                await DisplayAlert("Atención", "Es necesario seleccionar una zona", "Entendido");
            }
        }

        /// <summary>
        /// Builds the list of free end hours for the end date, from the opening hour (or midnight)
        /// in one-hour steps.
        /// </summary>
        private async void BtnHoraFin_Clicked()
        {
            if (NewReserva.FechaFin != DateTime.MinValue)
            {
                DateTime HoraCiclo = NewReserva.FechaFin.Date;

                if (ZonaComunSelected.HoraApertura != null)
                    HoraCiclo = HoraCiclo.AddHours(ZonaComunSelected.HoraApertura.Value.Hour);

                // Loop bound (exclusive) is the closing hour itself, unlike the start list's extra
                // hour, e.g. closing 22 gives end slots up to 21:00.
                var DateMaxEvaluate = NewReserva.FechaFin.Date;
                if(ZonaComunSelected.HoraCierre != null)
                {
                    DateMaxEvaluate = DateMaxEvaluate.AddHours(ZonaComunSelected.HoraCierre.Value.Hour);
                }
                else
                {
                    DateMaxEvaluate = DateMaxEvaluate.AddDays(1);
                }

                List<HorasAlquiler> Items = new List<HorasAlquiler>();
                // Only occupations on the end date are checked for end hours.
                var HorasOcupadasDiaActual = OcupacionZona.Where(p => p.Fecha.Date == NewReserva.FechaFin.Date).ToList();

                do
                {
                    HorasAlquiler HoraAlquiler = new HorasAlquiler();
                    HoraAlquiler.hora = HoraCiclo;
                    HoraAlquiler.seleccionadoFin = false;
                    HoraAlquiler.seleccionadoInicio = false;

                    // An end slot is taken when an occupation lies after the start and up to it.
                    if (HorasOcupadasDiaActual.Where(p => p.Fecha > NewReserva.FechaInicio && p.Fecha <= HoraAlquiler.hora).FirstOrDefault() != null)
                    {
                        HoraAlquiler.reservado = true;
                    }
                    else
                    {
                        // Start 10:00 with a 2 hour minimum and a 4 hour maximum leaves 12:00,
                        // 13:00 and 14:00; 11:00 is too short and 15:00 too long.
                        DateTime MinTime = NewReserva.FechaInicio;
                        // The minimum, maximum and start checks below only ever set reservado, so
                        // any one of them is enough to drop the slot.
                        if (ZonaComunSelected.TiempoMinimoAlq.HasValue)
                        {
                            MinTime = MinTime.AddHours(ZonaComunSelected.TiempoMinimoAlq.Value);
                            if (HoraCiclo < MinTime)
                            {
                                HoraAlquiler.reservado = true;
                            }
                        }

                        DateTime Maxtime = NewReserva.FechaInicio;
                        if (ZonaComunSelected.TiempoMaximoAlq.HasValue)
                        {
                            Maxtime = Maxtime.AddHours(ZonaComunSelected.TiempoMaximoAlq.Value);
                            if (HoraCiclo > Maxtime)
                            {
                                HoraAlquiler.reservado = true;
                            }
                        }


                        // An end slot is rejected when it is not after the start.
                        if (HoraCiclo <= NewReserva.FechaInicio)
                        {
                            HoraAlquiler.reservado = true;
                        }

                        // Busy slots are left out of the list, as in the start hours.
                        if (!HoraAlquiler.reservado)
                        {
                            HoraAlquiler.reservado = false;
                            Items.Add(HoraAlquiler);
                        }
                    }
                    HoraCiclo = HoraCiclo.AddHours(1);
                } while (HoraCiclo < DateMaxEvaluate);

                // The loading popup covers only the creation of the end hour popup, after the
                // slots are built.
                await Navigation.PushPopupAsync(loadingPage);
                PopUp_ListaHoras Popup = new PopUp_ListaHoras(Items, InvokerHoras.HoraFin);
                await Navigation.PushPopupAsync(Popup);
                await Navigation.RemovePopupPageAsync(loadingPage);
            }
            else
            {
                await DisplayAlert("Atención", "Es necesario seleccionar fecha de fin", "Entendido");
            }
        }
    }
}
