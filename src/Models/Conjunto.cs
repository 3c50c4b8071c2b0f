/*
 * Record for a Conjunto with its name, location, contact details, payment URL, licence start and
 * end, registration date and active flag.
 */
using System;

namespace Velvozo.Models
{
    public class Conjunto
    {
        public Int64 Id { get; set; }
        public String NombreConjunto { get; set; }
        public DateTime FechaInicioLicencia { get; set; }
        public DateTime FechaFinLicencia { get; set; }
        public DateTime FechaRegistro { get; set; }
        public Int32 Tipo { get; set; }
        public String Ciudad { get; set; }
        public String Barrio { get; set; }
        public String Direccion { get; set; }
        public String Imagen { get; set; }
        public String EmailContacto { get; set; }
        /// <summary>
        /// PropiedadComplete.TextColor reads this to grey out entries whose Conjunto is inactive.
        /// </summary>
        public Boolean Activo { get; set; }
        /// <summary>
        /// Coordinates are nullable, so a Conjunto may have no location.
        /// </summary>
        public double? Latitud { get; set; }
        public double? Longitud { get; set; }
        public string Telefono { get; set; }
        public string UrlPse { get; set; }

    }
}
