/*
 * Names which date field, start or end, opened the calendar.
 */
namespace Velvozo.Models.Enums
{
    public enum InvokerCalendar
    {
        Fechainicio,
        FechaFin
    }
}
