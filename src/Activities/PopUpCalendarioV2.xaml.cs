/*
 * Shows a calendar popup for choosing either the start or the end date of a common-area booking,
 * and hands the chosen day back to the shared ZonasComunes instance. The constructor sets up the
 * calendar once: the selectable range depends on which date is being chosen and on the zone's
 * limits. Days whose weekday appears in the zone's restriction list are greyed out and made
 * unselectable, and so are all the occupied days passed in. An animation covers the calendar for
 * seven seconds before it appears. Clicking a day routes it by the stored invoker and then closes
 * the popup.
 */
using Rg.Plugins.Popup.Pages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Rg.Plugins.Popup.Extensions;
using XamForms.Controls;
using Velvozo.Models.Enums;
using Velvozo.Models;
using Xamarin.Forms.Xaml;

namespace Velvozo.Activities
{
    public partial class PopUpCalendarioV2 : PopupPage
    {
        /// <summary>
        /// Set during configuration and read on each click to decide which ZonasComunes setter
        /// receives the date.
        /// </summary>
        private InvokerCalendar InvokCalendar;

        PopUp_Loading loadingPage = new PopUp_Loading();

        public PopUpCalendarioV2(InvokerCalendar invokerCalendar, ZonasComune Zona, DateTime? FechaInicio, DateTime? FechaMax, List<DateTime> DaysOcuped)
        {
            InitializeComponent();
            ConfigurarCalendario(invokerCalendar, Zona, FechaInicio, FechaMax, DaysOcuped);
        }



        protected override void OnAppearing()
        {
            base.OnAppearing();
            
        }

        /// <summary>
        /// Everything before the await runs synchronously inside the constructor, so the calendar
        /// is fully configured when the page is built; only the animation delay finishes later.
        /// </summary>
        private async void ConfigurarCalendario(InvokerCalendar invokerCalendar, ZonasComune Zona, DateTime? FechaInicio, DateTime? FechaMax, List<DateTime> DaysOcuped)
        {
            InvokCalendar = invokerCalendar;
            DateTime fechaI = new DateTime();
            DateTime fechaFi = new DateTime();
            switch (InvokCalendar)
            {
                case InvokerCalendar.Fechainicio:
                    // Start dates run from yesterday to one year ahead, and the restricted-day
                    // scan covers that same span.
                    fechaI = DateTime.Now.AddDays(-1);
                    fechaFi = DateTime.Now.AddYears(1);
                    CalendarView.MaxDate = DateTime.Now.AddYears(1);
                    CalendarView.MinDate = DateTime.Now.AddDays(-1);
                    break;
                case InvokerCalendar.FechaFin:
                    // FechaInicio must have a value here, or .Value throws. The restricted-day scan
                    // runs from the start through the last selectable day.
                    fechaI = FechaInicio.Value;
                    CalendarView.MinDate = FechaInicio.Value.Date;

                    if (Zona.HoraCierre != null)
                    {
                        if (Zona.TiempoMaximoAlq != null)
                        {
                            // A zone with a closing hour and a maximum rental time can only end on
                            // the start day itself.
                            CalendarView.MaxDate = FechaInicio.Value;
                        }
                        else if (FechaMax != null)
                        {
                            CalendarView.MaxDate = FechaMax.Value.Date;
                        }
                        else
                        {
                            CalendarView.MaxDate = DateTime.Now.AddYears(1);
                        }
                    }
                    else if (FechaMax != null)
                    {
                        CalendarView.MaxDate = FechaMax.Value.Date;
                    }
                    else if (Zona.TiempoMaximoAlq != null)
                    {
                        // For example, a 10:00 start with TiempoMaximoAlq of 48 allows end dates
                        // up to 10:00 two days later.
                        CalendarView.MaxDate = fechaI.AddHours(Zona.TiempoMaximoAlq.Value);

                    }
                    else
                    {
                        CalendarView.MaxDate = DateTime.Now.AddYears(1);

                    }
                    // A maximum of 5 March gives an exclusive scan bound of 6 March 00:00.
                    fechaFi = CalendarView.MaxDate.Value.Date.AddDays(1);

                    break;
                default:
                    break;
            }
            var days = new List<SpecialDate>();


            // DiasRestriccion holds weekday numbers as exact strings, with Sunday as 0; "0,6"
            // blocks weekends. An entry with a space, such as " 6", matches nothing.
            if (!string.IsNullOrEmpty(Zona.DiasRestriccion))
            {
                string[] diasRestriccion = Zona.DiasRestriccion.Split(',');

                // The do-while always runs at least once. For any other invoker both bounds stay
                // at DateTime.MinValue, so only that single day is checked.
                do
                {

                    var DayOfWeek = ((int)fechaI.DayOfWeek);
                    var dias = diasRestriccion.FirstOrDefault(p => p == DayOfWeek.ToString());

                    if (dias != null)
                    {
                        days.Add(new SpecialDate(fechaI) { Selectable = false, TextColor = Color.FromHex("#d9d9d9") });
                    }

                    fechaI = fechaI.AddDays(1);
                } while (fechaI < fechaFi);


            }
            // DaysOcuped must not be null, or the foreach throws.
            foreach (var item in DaysOcuped)
            {

                days.Add(new SpecialDate(item) { Selectable = false, TextColor = Color.FromHex("#d9d9d9") });


            }

            // The handler is added only once, because configuration runs only from the
            // constructor.
            CalendarView.DateClicked += CalendarView_DateClicked;
            CalendarView.MultiSelectDates = false;
            CalendarView.DisableAllDates = false;
            CalendarView.ShowNumOfMonths = 1;
            CalendarView.EnableTitleMonthYearView = true;
            CalendarView.StartDay = System.DayOfWeek.Monday;
            CalendarView.SpecialDates = days;
            CalendarView.SelectedDate = DateTime.Now;

            AnimationView.IsVisible = true;
            CalendarView.IsVisible = false;
            await Task.Delay(7000);
            CalendarView.IsVisible = true;
            AnimationView.IsVisible = false;
        }

        private async void OnClose(object sender, EventArgs e)
        {
            await Navigation.PopPopupAsync(true);
        }

        /// <summary>
        /// Any clicked day ends the popup after the date is passed on.
        /// </summary>
        private async void CalendarView_DateClicked(object sender, DateTimeEventArgs e)
        {



            switch (InvokCalendar)
            {
                case InvokerCalendar.Fechainicio:
                    ZonasComunes.Instance.SelectFechaInicio(e.DateTime);

                    break;
                case InvokerCalendar.FechaFin:
                    ZonasComunes.Instance.SelectFechaFin(e.DateTime);
                    break;
                default:
                    break;
            }

            await Navigation.PopPopupAsync(true);

        }
    }
}
