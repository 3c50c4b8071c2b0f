/*
 * Two values, HoraInicio as 0 and HoraFin as 1.
 */
namespace Velvozo.Models.Enums
{
    public enum InvokerHoras
    {
        HoraInicio,
        HoraFin
    }
}
