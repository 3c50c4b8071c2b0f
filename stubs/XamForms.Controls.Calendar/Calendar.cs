// Stand-in for the XamForms.Controls.Calendar package, which no registry serves here: a calendar
// made of Xamarin.Forms views that shows one month at a time, a button a day, and buttons to the
// previous and next month. A day outside MinDate..MaxDate, or given as a SpecialDate that is not
// Selectable, can't be clicked. Colours and the like are kept, not drawn.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace XamForms.Controls
{
    public class Calendar : ContentView
    {
        DateTime? selectedDate;
        DateTime? minDate;
        DateTime? maxDate;
        List<SpecialDate> specialDates = new List<SpecialDate>();
        DateTime month;

        public Calendar()
        {
            month = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            Build();
        }

        public event EventHandler<DateTimeEventArgs> DateClicked;

        public DateTime? MinDate { get => minDate; set { minDate = value; ShowMonthOf(SelectedDate ?? value); } }
        public DateTime? MaxDate { get => maxDate; set { maxDate = value; Build(); } }
        public List<SpecialDate> SpecialDates { get => specialDates; set { specialDates = value ?? new List<SpecialDate>(); Build(); } }
        public DateTime? SelectedDate { get => selectedDate; set { selectedDate = value; ShowMonthOf(value ?? MinDate); } }
        public List<DateTime> SelectedDates { get; } = new List<DateTime>();

        public bool MultiSelectDates { get; set; }
        public bool DisableAllDates { get; set; }
        /// <summary>
        /// Only stored: Build always lays out one month, while the package shows this many months.
        /// </summary>
        public int ShowNumOfMonths { get; set; }
        public bool EnableTitleMonthYearView { get; set; }
        public DayOfWeek StartDay { get; set; }
        public bool ShowNumberOfWeek { get; set; }
        public int SelectedBorderWidth { get; set; }
        public Color WeekdaysTextColor { get; set; }
        public Color TitleLabelTextColor { get; set; }
        public Color DatesTextColorOutsideMonth { get; set; }
        public Color TitleRightArrowTextColor { get; set; }
        public Color TitleLeftArrowTextColor { get; set; }

        void ShowMonthOf(DateTime? date)
        {
            if (date.HasValue)
                month = new DateTime(date.Value.Year, date.Value.Month, 1);
            Build();
        }

        bool CanClick(DateTime day)
        {
            if (DisableAllDates || (MinDate.HasValue && day < MinDate.Value.Date) || (MaxDate.HasValue && day > MaxDate.Value.Date))
                return false;
            return !SpecialDates.Any(s => s.Date.Date == day && !s.Selectable);
        }

        void Build()
        {
            var previous = new Button { Text = "<" };
            previous.Clicked += (s, e) => { month = month.AddMonths(-1); Build(); };
            var next = new Button { Text = ">" };
            next.Clicked += (s, e) => { month = month.AddMonths(1); Build(); };
            var title = new Label { Text = month.ToString("MMMM yyyy", CultureInfo.CurrentCulture) };
            var layout = new StackLayout();
            layout.Children.Add(new StackLayout { Orientation = StackOrientation.Horizontal, Children = { previous, title, next } });

            StackLayout week = null;
            for (var day = month; day.Month == month.Month; day = day.AddDays(1))
            {
                if (week == null || day.DayOfWeek == StartDay)
                {
                    week = new StackLayout { Orientation = StackOrientation.Horizontal };
                    layout.Children.Add(week);
                }
                var date = day;
                var button = new Button { Text = day.Day.ToString(), IsEnabled = CanClick(day) };
                button.Clicked += (s, e) => OnDateClicked(date);
                week.Children.Add(button);
            }
            Content = layout;
        }

        void OnDateClicked(DateTime date)
        {
            // Each click replaces SelectedDates with the one date, so MultiSelectDates has no
            // effect in this stub, unlike the package, which keeps several dates when it is set.
            selectedDate = date;
            SelectedDates.Clear();
            SelectedDates.Add(date);
            DateClicked?.Invoke(this, new DateTimeEventArgs { DateTime = date });
        }
    }

    public class SpecialDate
    {
        public SpecialDate(DateTime date)
        {
            Date = date;
            Selectable = true;
        }

        public DateTime Date { get; set; }
        public bool Selectable { get; set; }
        public Color TextColor { get; set; }
    }

    public class DateTimeEventArgs : EventArgs
    {
        public DateTime DateTime { get; set; }
    }
}
