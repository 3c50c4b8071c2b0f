/*
 * Two kinds, Directorio as 0 and Domicilio as 1.
 */
namespace Velvozo.Models.Enums
{
    public enum TiposUsuarioDirectorio
    {
        Directorio,
        Domicilio
    }
}
