using System;

namespace Velvozo.Models
{
    public class QuejasSolicitude
    {
        public Int64 Id { get; set; }
        /// <summary>
        /// Obtiene o establece el idPropiedad
        /// </summary>
        public Int64 IdPropiedad { get; set; }
        public Int64 Tipo { get; set; }
        /// <summary>
        /// Tema, BloqueCasa, Piso and NumAptoCasa are nullable, so a request may omit any of them.
        /// Readers must check them before use.
        /// </summary>
        public Int64? Tema { get; set; }
        public Int64? BloqueCasa { get; set; }
        public Int64? Piso { get; set; }
        public Int64? NumAptoCasa { get; set; }
        public String Persona { get; set; }
        public Int32 Estado { get; set; }
        public DateTime FechaCreacion { get; set; }
        public DateTime? FechaRespuesta { get; set; }
        public String Comentario { get; set; }
        public String Respuesta { get; set; }
        public String IdUsuarioAdmin { get; set; }
    
        /// <summary>
        /// IdConjunto and the name strings below are stored beside the ids, so keep each name in
        /// step with its id when changing either.
        /// </summary>
        public Int64 IdConjunto { get; set; }
        /// <summary>
        /// Apartamento completo
        /// </summary>
        public string NombreApto { get; set; }
        /// <summary>
        /// Nombre de le tipo de tema
        /// </summary>
        public string TemaNombre { get; set; }
        /// <summary>
        /// Nombre de tipo de petición
        /// </summary>
        public string TipoNombre { get; set; }

    }
}
