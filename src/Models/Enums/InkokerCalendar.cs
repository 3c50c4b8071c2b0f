namespace Velvozo.Models.Enums
{
    /// <summary>
    /// Members are 0 and 1 in declaration order, so reordering changes any value stored as a
    /// number.
    /// </summary>
    public enum InkokerCalendar
    {
        Fechainicio,
        FechaFin
    }
}
