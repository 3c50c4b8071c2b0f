/*
 * One vote that links a user and property to an Encuesta and its chosen Respuesta, with the vote's
 * date.
 */
using System;

namespace Velvozo.Models
{
    public class Votos
    {
        public Int64 Id { get; set; }
        public Int64 IdUsuario { get; set; }
        public Int64 IdPropiedad { get; set; }
        public Int64 IdEncuesta { get; set; }
        public Int64 IdRespuesta { get; set; }
        public DateTime Fecha { get; set; }
    }
}
