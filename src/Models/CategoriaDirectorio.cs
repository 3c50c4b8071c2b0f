/*
 * Category scoped to one Conjunto, with a name, an image and an active flag.
 */
using System;

namespace Velvozo.Models
{
    public class CategoriaDirectorio
    {
        public Int64 Id { get; set; }
        public String Nombre { get; set; }
        public Int64 IdConjunto { get; set; }
        public Boolean Activo { get; set; }
        public string Imagen { get; set; }
    }
}
