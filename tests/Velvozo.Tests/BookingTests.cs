/*
 * Walks the common-area booking form: zone, conditions, start date and hour, end date and hour,
 * price and confirmation. Day is a fixed date next month that avoids the Salón social's restricted
 * weekday. Open seeds two bookings of zone 1, one that blocks part of Day and one that fills Day +
 * 2. It then signs in with another account and opens Zonas comunes. The tests check which calendar
 * days are disabled, which hours are offered around existing bookings, and the price that results.
 */
using System;
using System.Linq;
using Velvozo.Models;
using Xunit;

namespace Velvozo.Tests
{
    /// <summary>Booking a common area.</summary>
    public class BookingTests
    {
        /// <summary>A day next month that is not a Monday, the Salón social's restricted weekday.</summary>
        static readonly DateTime Day = NextMonthDay(10);

        static DateTime NextMonthDay(int day)
        {
            // Day 10 of this month, moved one month ahead; if that day is a Monday it moves to
            // Tuesday the 11th.
            var date = new DateTime(DateTime.Today.Year, DateTime.Today.Month, day).AddMonths(1);
            return date.DayOfWeek == DayOfWeek.Monday ? date.AddDays(1) : date;
        }

        static Session Open()
        {
            var s = new Session();
            // A booking of the Salón social from 10:00 to 14:00 on the day, and one that fills another day.
            s.Data.Reservas.Add(new Reserva { Id = 10, IdZona = 1, IdPropiedad = 6, FechaInicio = Day.AddHours(10), FechaFin = Day.AddHours(14) });
            s.Data.Reservas.Add(new Reserva { Id = 11, IdZona = 1, IdPropiedad = 6, FechaInicio = Day.AddDays(2).AddHours(8), FechaFin = Day.AddDays(2).AddHours(22) });
            // Signs in with a different account from the other test files, so the bookings seeded
            // above belong to another property.
            s.Home(4, "ana@velvozo.example", "clave456");
            s.Phone.Tap("Zonas comunes");
            return s;
        }

        static void ShowCalendar(Session s, DateTime? day = null)
        {
            // Waits for the calendar's ">" button, then pages forward until the header shows the
            // target month and year.
            Assert.True(s.Phone.WaitFor("button \">\""));
            while (!s.Screen.Contains("label \"" + (day ?? Day).ToString("MMMM yyyy") + "\""))
                s.Phone.Tap(">");
        }

        [Fact]
        public void AreaIsBookedForTheChosenHoursAndPrice()
        {
            using var s = Open();
            s.Phone.Tap("Selecciona zona común");
            Assert.Equal("label \"Salón social\",label \"Zona BBQ\"", s.Rows());
            Assert.Contains("label \"Apertura :08:00\"\n    label \"Cierre :22:00\"", s.Screen);
            s.Phone.Tap("Salón social");
            s.Phone.Tap(" Leer Condiciones");
            Assert.Contains("El salón se entrega limpio y se devuelve limpio.", s.Screen);
            s.Phone.Tap("Cerrar");

            s.Phone.Tap("Selecciona una fecha de Inicio");
            ShowCalendar(s);
            var monday = Enumerable.Range(1, 7).Select(d => new DateTime(Day.Year, Day.Month, d)).First(d => d.DayOfWeek == DayOfWeek.Monday);
            // The Salón social's restricted weekday is disabled, and so is Day + 2, whose
            // 08:00–22:00 booking covers the whole opening time.
            Assert.Contains($"button \"{monday.Day}\" (disabled)", s.Screen);
            Assert.Contains($"button \"{Day.AddDays(2).Day}\" (disabled)", s.Screen);
            s.Phone.Tap(Day.Day.ToString());
            Assert.Contains("label TxtFechaInicio \"Fecha inicio\n" + Day.ToString("MMM dd yyyy") + "\"", s.Screen);

            s.Phone.Tap("Selecciona una hora de Inicio");
            // Start hours run from 14:00, where the seeded booking ends, through 21:00; Range(14,
            // 8) gives 14 to 21.
            Assert.Equal(string.Join(",", Enumerable.Range(14, 8).Select(h => $"label \"{h}:00\"")), s.Rows());
            s.Phone.Tap("16:00");
            s.Phone.Tap("Selecciona una fecha de fin");
            ShowCalendar(s);
            Assert.Contains($"button \"{Day.AddDays(1).Day}\" (disabled)", s.Screen);
            s.Phone.Tap(Day.Day.ToString());
            s.Phone.Tap("Selecciona una hora de fin");
            // From a 16:00 start, end hours begin two hours later at 18:00 and stop at 21:00.
            Assert.Equal("label \"18:00\",label \"19:00\",label \"20:00\",label \"21:00\"", s.Rows());
            s.Phone.Tap("20:00");
            // Four hours, 16:00 to 20:00, cost $80.000; three hours, 18:00 to 21:00, cost $60.000
            // below, which is $20.000 an hour.
            Assert.Contains("button BtnReservar \"Reservar por $80.000\"", s.Screen);

            s.Phone.Tap("Reservar por $80.000");
            Assert.Contains("(Principal)", s.Screen.Split('\n')[0]);
            Assert.Contains("label TxtNumCaso \"No Solicitud : 12\"", s.Screen);
            Assert.Contains("admin@lospinos.example", s.Screen);
            var booking = s.Data.Reservas.Last();
            // Compares property, booking user, start, end and price in one tuple.
            Assert.Equal((4L, 2L, Day.AddHours(16), Day.AddHours(20), 80000.0), (booking.IdPropiedad, booking.IdUsuarioReserva.Value, booking.FechaInicio, booking.FechaFin, booking.ValorAlquiler));
        }

        [Fact]
        public void ConditionsNeedAnAreaAndABookingTakenMeanwhileIsRefused()
        {
            using var s = Open();
            s.Phone.Tap(" Leer Condiciones");
            // Conditions need a zone first, and the date fields stay hidden until one is chosen.
            Assert.Contains("Es necesario seleccionar una zona", s.Screen);
            s.Phone.Answer("Entendido");
            Assert.DoesNotContain("Selecciona una fecha de Inicio", s.Screen);

            s.Phone.Tap("Selecciona zona común");
            s.Phone.Tap("Salón social");
            s.Phone.Tap("Selecciona una fecha de Inicio");
            ShowCalendar(s);
            s.Phone.Tap(Day.Day.ToString());
            s.Phone.Tap("Selecciona una hora de Inicio");
            s.Phone.Tap("18:00");
            s.Phone.Tap("Selecciona una fecha de fin");
            ShowCalendar(s);
            s.Phone.Tap(Day.Day.ToString());
            s.Phone.Tap("Selecciona una hora de fin");
            s.Phone.Tap("21:00");
            // This booking appears after the form is filled in and overlaps the chosen
            // 18:00–21:00, so the overlap is only found when Reservar is tapped.
            s.Data.Reservas.Add(new Reserva { Id = 20, IdZona = 1, IdPropiedad = 6, FechaInicio = Day.AddHours(20), FechaFin = Day.AddHours(22) });
            s.Phone.Tap("Reservar por $60.000");
            Assert.Contains("(ZonasComunes)", s.Screen.Split('\n')[0]);
            // The page stays on ZonasComunes and the last booking is still the one added above, so
            // nothing was stored.
            Assert.Equal(20, s.Data.Reservas.Last().Id);
        }

        [Fact]
        public void OfferedHoursKeepClearOfBookingsAndStayWhenAPickerIsReopened()
        {
            using var s = Open();
            s.Data.Reservas.Add(new Reserva { Id = 12, IdZona = 1, IdPropiedad = 6, FechaInicio = Day.AddHours(17), FechaFin = Day.AddHours(18) });
            s.Phone.Tap("Selecciona zona común");
            s.Phone.Tap("Salón social");
            s.Phone.Tap("Selecciona una fecha de Inicio");
            ShowCalendar(s);
            s.Phone.Tap(Day.Day.ToString());
            s.Phone.Tap("Selecciona una hora de Inicio");
            // 15:00 and 16:00 would hold the booking at 17:00 within their two-hour minimum.
            const string starts = "label \"14:00\",label \"18:00\",label \"19:00\",label \"20:00\",label \"21:00\"";
            Assert.Equal(starts, s.Rows());
            s.Phone.Tap("14:00");
            s.Phone.Tap("TxtHoraInicio");
            // Reopening the start picker offers the same hours again.
            Assert.Equal(starts, s.Rows());
            s.Phone.Tap("14:00");
            s.Phone.Tap("Selecciona una fecha de fin");
            ShowCalendar(s);
            s.Phone.Tap(Day.Day.ToString());
            s.Phone.Tap("Selecciona una hora de fin");
            // From 14:00 the two-hour minimum gives 16:00, and the 17:00 booking rules out any
            // later end.
            Assert.Equal("label \"16:00\"", s.Rows());
            s.Phone.Tap("16:00");
            s.Phone.Tap("TxtHoraFin");
            Assert.Equal("label \"16:00\"", s.Rows());
        }

        [Fact]
        public void EndDateRefusesRestrictedWeekdaysAndEndHourFollowsTheStart()
        {
            using var s = Open();
            // With no minimum time set, an end hour may follow the start hour directly.
            s.Data.Zonas.First(z => z.Nombre == "Zona BBQ").TiempoMinimoAlq = null;
            var friday = Enumerable.Range(1, 7).Select(d => new DateTime(Day.Year, Day.Month, d)).First(d => d.DayOfWeek == DayOfWeek.Friday);
            s.Phone.Tap("Selecciona zona común");
            s.Phone.Tap("Zona BBQ");
            s.Phone.Tap("Selecciona una fecha de Inicio");
            ShowCalendar(s, friday);
            s.Phone.Tap(friday.Day.ToString());
            s.Phone.Tap("Selecciona una hora de Inicio");
            s.Phone.Tap("12:00");
            s.Phone.Tap("Selecciona una fecha de fin");
            ShowCalendar(s, friday);
            // For the Zona BBQ the Saturday after the chosen Friday is disabled as an end date,
            // but the Monday is not.
            Assert.Contains($"button \"{friday.AddDays(1).Day}\" (disabled)", s.Screen);
            Assert.DoesNotContain($"button \"{friday.AddDays(3).Day}\" (disabled)", s.Screen);
            s.Phone.Tap(friday.Day.ToString());
            s.Phone.Tap("Selecciona una hora de fin");
            // A 12:00 start offers end hours 13:00 to 17:00; Range(13, 5) gives 13 to 17.
            Assert.Equal(string.Join(",", Enumerable.Range(13, 5).Select(h => $"label \"{h}:00\"")), s.Rows());
        }
    }
}
