/*
 * Six named values, numbered 0 to 5 in declared order.
 */
namespace Velvozo.Models.Enums
{
    public enum InvokerPopUpGeneric
    {
        QRTipo,
        QRTema,
        QRTorreBloque,
        QRPiso,
        CategoriaAnuncio,
        FiltroCategoriasAnuncio
    }
}
