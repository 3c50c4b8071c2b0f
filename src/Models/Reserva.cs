/*
 * Booking of a zone by a property from FechaInicio to FechaFin, with request date, rental value,
 * numeric state, comment and display names.
 */
using System;

namespace Velvozo.Models
{
    public class Reserva
    {
        public Int64 Id { get; set; }
        public Int64 IdZona { get; set; }
        /// <summary>
        /// Nullable, so a booking can exist without a user id.
        /// </summary>
        public Int64? IdUsuarioReserva { get; set; }
        public Int64 IdPropiedad { get; set; }
        public DateTime FechaSolicitud { get; set; }
        public DateTime FechaInicio { get; set; }
        public DateTime FechaFin { get; set; }
        public Double ValorAlquiler { get; set; }
        public Int32 Estado { get; set; }
        public String Comentario { get; set; }
        public String NombrePropiedad { get; set; }
        public String NombreZona { get; set; }
    }
}
