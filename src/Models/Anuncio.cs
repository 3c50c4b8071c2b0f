/*
 * Flat data record that links text, a publication date, a contact number and an image to a
 * property, category, user and Conjunto by id.
 */
using System;

namespace Velvozo.Models
{
    /// <summary>
    /// Anuncio class.
    /// </summary>
    public class Anuncio
    {
        public Int64 Id { get; set; }
        public String Titulo { get; set; }
        public String Descripcion { get; set; }
        public Int64 IdPropiedad { get; set; }
        public DateTime FechaPublicacion { get; set; }
        public Boolean Activo { get; set; }
        public Int64 IdCategoria { get; set; }
        public Int64 IdUsuario { get; set; }
        public String NombreUsuario { get; set; }
        public String BloqueApto { get; set; }
        public Int64 IdConjunto { get; set; }
        public string CelularContacto { get; set; }
        public string Imagen { get; set; }
        /// <summary>
        /// Nullable, so an unset value stays distinct from false; it is stored separately from
        /// Imagen, and nothing here derives one from the other.
        /// </summary>
        public Boolean? HasImage { get; set; }
    }
}
