/*
 * Comment record with its own id, an optional Anuncio id, the text, the author's name and image,
 * an optional date and a visibleMarginLast display flag.
 */
using System;

namespace Velvozo.Models
{
    public class AnuncioComentario
    {
        public Int64 IdComentario { get; set; }
        public Int64? IdAnuncio { get; set; }
        public String Comentario { get; set; }
        public String NombreUsuario { get; set; }
        public String ImageUser { get; set; }
        public bool visibleMarginLast { get; set; }
        public DateTime? FechaPublicacion { get; set; }
    }
}
