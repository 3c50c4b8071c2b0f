/*
 * One answer option for an Encuesta, with an optional vote count and percentage.
 */
using System;

namespace Velvozo.Models
{
    public class Respuesta
    {
        public Int64 Id { get; set; }
        public Int64 IdEncuesta { get; set; }
        public String Respuesta1 { get; set; }
        public Double? Porcentaje { get; set; }
        public Int32? NumVotos { get; set; }
    }
}
