/*
 * Record for an Encuesta with its Conjunto id, title, question, numeric type and audience codes,
 * creation, start and end dates, active flag and optional vote count.
 */
using System;

namespace Velvozo.Models
{
    public class Encuesta
    {
        public Int64 Id { get; set; }
        public Int64 Idconjunto { get; set; }
        public String Titulo { get; set; }
        public String Pregunta { get; set; }
        public Int32 TipoEncuesta { get; set; }
        public Int32 EncuestaDirigida { get; set; }
        public Int32? NumVotaciones { get; set; }
        public DateTime FechaCreacion { get; set; }
        public DateTime FechaInicio { get; set; }
        public DateTime FechaFin { get; set; }
        public Boolean Active { get; set; }
        /// <summary>
        /// Builds a label such as "Votantes 12" from NumVotaciones; when that is null,
        /// string.Format prints nothing for it and the result is "Votantes ".
        /// </summary>
        public string Votantes
        {
            get
            {
                return string.Format("{0} {1}", "Votantes", NumVotaciones);
            }
        }
    }
}
