using System;

namespace Velvozo.Models
{
    public class FechaReservaZonasComune
    {
        /// <summary>
        /// Atributo que representa id de reserva
        /// </summary>
        public Int64 Id { get; set; }
        /// <summary>
        /// Atributo que representa fecha reservada
        /// </summary>
        public DateTime Fecha { get; set; }
        /// <summary>
        /// Atributo que se si el dia esta ocupado
        /// </summary>
        public Boolean? AllDate { get; set; }
        /// <summary>
        /// id de reserva
        /// </summary>
        public Int64 IdReserva { get; set; }
        
    }
}
