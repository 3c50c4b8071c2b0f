/*
 * Modal calendar page for picking a reservation start or end date. The constructor sets the
 * selectable range from the invoker kind and greys out weekdays listed in the zone's restriction
 * string. A tapped date is handed to the shared ZonasComunes instance, and then the modal is
 * popped. The invoker value is stored so the click handler knows which setter to call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Velvozo.Models.Enums;

using XamForms.Controls;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Velvozo.Activities
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUp_Calendario : ContentPage
    {
        /// <summary>
        /// Decides both the allowed date range and which ZonasComunes setter receives the clicked
        /// date.
        /// </summary>
        InvokerCalendar InvokCalendar;

        /// <summary>
        /// Opens the calendar for picking a day
        /// </summary>
        /// <param name="invokerCalendar"></param>
        public PopUp_Calendario(InvokerCalendar invokerCalendar, Models.ZonasComune Zona,DateTime? FechaInicio)
        {
            InitializeComponent();

            InvokCalendar = invokerCalendar;
            string[] array;
            DateTime StartDate = new DateTime();
            DateTime EndDate = new DateTime();

            switch (InvokCalendar)
            {
                case InvokerCalendar.Fechainicio:

                    // Start dates run from yesterday to 30 days ahead, and the restriction scan
                    // below uses the same window.
                    StartDate = DateTime.Now.AddDays(-1);
                    EndDate = DateTime.Now.AddDays(30);
                    CalendarView.MaxDate = DateTime.Now.AddDays(30);
                    CalendarView.MinDate = DateTime.Now.AddDays(-1);

                    break;

                case InvokerCalendar.FechaFin:

                    // FechaInicio must have a value here, since Nullable.Value throws otherwise;
                    // the end date can't precede the chosen start.
                    StartDate = FechaInicio.Value;
                    EndDate = DateTime.Now.AddDays(30);
                    CalendarView.MinDate = FechaInicio.Value;
                    CalendarView.MaxDate = DateTime.Now.AddDays(30);

                    break;
            }

            List<SpecialDate> ListSpecialDates = new List<SpecialDate>();

            // Add Day Restrictions
            if (!string.IsNullOrEmpty(Zona.DiasRestriccion))
            {
                // Entries are compared as exact strings against DayOfWeek numbers (Sunday 0 to
                // Saturday 6), so "1,3" disables Mondays and Wednesdays, while " 3" with a space
                // matches nothing.
                array = Zona.DiasRestriccion.Split(',');

                // Walks one day at a time and excludes EndDate; being a do-while, it checks the
                // first day even if the range is empty.
                do
                {
                    int counter = (int)StartDate.DayOfWeek;

                    if (array.FirstOrDefault(p => p == counter.ToString()) != null)
                    {
                        SpecialDate SpecialDt = new SpecialDate(StartDate);
                        SpecialDt.Selectable = false;
                        SpecialDt.TextColor = Color.FromHex("#d9d9d9");
                        ListSpecialDates.Add(SpecialDt);
                    }

                    StartDate = StartDate.AddDays(1);
                } while (StartDate < EndDate);
            }

            // Set CalendarObject
            CalendarView.DateClicked += CalendarView_DateClicked;
            CalendarView.MultiSelectDates = false;
            CalendarView.DisableAllDates = false;
            CalendarView.ShowNumOfMonths = 1;
            CalendarView.EnableTitleMonthYearView = true;
            CalendarView.StartDay = DayOfWeek.Monday;
            // Only restricted days go in this list; other dates inside the range stay selectable.
            CalendarView.SpecialDates = ListSpecialDates;
        }

        /// <summary>
        /// Calendar DateClicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void CalendarView_DateClicked(object sender, DateTimeEventArgs e)
        {
            // Hands the date to the ZonasComunes instance, then closes this modal.
            switch (InvokCalendar)
            {
                case InvokerCalendar.Fechainicio:

                    ZonasComunes.Instance.SelectFechaInicio(e.DateTime);

                    await Navigation.PopModalAsync();
                    break;

                case InvokerCalendar.FechaFin:

                    ZonasComunes.Instance.SelectFechaFin(e.DateTime);

                    await Navigation.PopModalAsync();
                    break;
            }
        }
    }
}
