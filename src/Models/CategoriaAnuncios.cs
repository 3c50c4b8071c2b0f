/*
 * Id and name pair for an Anuncio category.
 */
using System;

namespace Velvozo.Models
{
    public class CategoriaAnuncios
    {
        public Int64 Id { get; set; }
        public String Nombre { get; set; }
    }
}
