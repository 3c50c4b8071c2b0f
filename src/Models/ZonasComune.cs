/*
 * Bookable zone in a Conjunto with an hourly price, optional minimum and maximum rental times,
 * optional opening and closing times, restricted days as a string, terms and a description.
 */
using System;

namespace Velvozo.Models
{
    public class ZonasComune
    {
        public Int64 Id { get; set; }
        public Int64 IdConjunto { get; set; }
        public Double PrecioHora { get; set; }
        public String Nombre { get; set; }
        public Boolean Activo { get; set; }
        public Int32? TiempoMinimoAlq { get; set; }
        public Int32? TiempoMaximoAlq { get; set; }
        public DateTime? HoraApertura { get; set; }
        public DateTime? HoraCierre { get; set; }
        public String DiasRestriccion { get; set; }
        public String TerminosCondiciones { get; set; }
        public String Descripcion { get; set; }
    }
}
