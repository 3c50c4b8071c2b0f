/*
 * Bundles one Encuesta with its answer list, a Votos record and a Voted flag.
 */
using System.Collections.Generic;

namespace Velvozo.Models.CustomModels
{
    public class EncuestasRespuestaVoto
    {
        public Encuesta Encuesta { get; set; }
        public List<RespuestaCustom> Respuesta { get; set; }
        public Votos Voto { get; set; }
        public bool Voted { get; set; }
    }
}
