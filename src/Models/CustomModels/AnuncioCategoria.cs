/*
 * Anuncio fields joined with the category name, plus display values for a list row: a HasContact
 * flag, a bottom margin and a computed colour for the phone text.
 */
using System;

using Xamarin.Forms;

namespace Velvozo.Models.CustomModels
{
    public class AnuncioCategoria
    {
        public Int64 Id { get; set; }
        public String Titulo { get; set; }
        public String Descripcion { get; set; }
        public Int64 IdPropiedad { get; set; }
        public DateTime FechaPublicacion { get; set; }
        public Boolean Activo { get; set; }
        public Int64 IdCategoria { get; set; }
        public String NombreCategoria { get; set; }
        public Int64 IdUsuario { get; set; }
        public String NombreUsuario { get; set; }
        public String BloqueApto { get; set; }
        public string CelularContacto { get; set; }
        public Boolean HasContact { get; set; }
        public string Imagen { get; set; }
        public Boolean? HasImage { get; set; }
        public Int32 MarginBottom { get; set; }
        /// <summary>
        /// Grey #a6a6a6 when HasContact is false and black #000000 otherwise. It reads only
        /// HasContact and never CelularContacto, so whoever fills this record must set the flag; an
        /// empty number alone does not grey the text.
        /// </summary>
        public Color TextColorTel
        {
            get
            {
                if (!this.HasContact)
                {
                    return Color.FromHex("#a6a6a6");
                } else
                {
                    return Color.FromHex("#000000");
                }
            }
        }
    }
}
