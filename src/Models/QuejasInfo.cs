/*
 * Read model for a submitted request, with status, type and topic codes, creation and optional
 * reply dates, reply text and unit location.
 */
using System;

namespace Velvozo.Models
{
    /// <summary>
    /// QuejasInfo class.
    /// </summary>
    public class QuejasInfo
    {
        public Int64? BloqueCasa { get; set; }
        public String Comentario { get; set; }
        public Int32 Estado { get; set; }
        public DateTime FechaCreacion { get; set; }
        public DateTime? FechaRespuesta { get; set; }
        /// <summary>
        /// Int32 here, unlike the Int64 ids of QuejasSolicitude, so values taken from that type
        /// need an explicit cast.
        /// </summary>
        public Int32 Id { get; set; }
        public Int32 IdPropiedad { get; set; }
        public String IdUsuarioAdmin { get; set; }
        public String NumAptoCasa { get; set; }
        public String Persona { get; set; }
        public Int32? Piso { get; set; }
        public String Respuesta { get; set; }
        public Int32 Tema { get; set; }
        public Int32 Tipo { get; set; }
        public String Nombre { get; set; }
    }
}
