/*
 * Directory entry for a Conjunto with a name, phone, image, numeric type, optional category number
 * and active flag.
 */
using System;

namespace Velvozo.Models
{
    public class Directorio
    {
        public Int64 Id { get; set; }
        public Int64 IdConjunto { get; set; }
        public string Telefono { get; set; }
        public string Nombre { get; set; }
        public Int32 Tipo { get; set; }
        public Int32? Categoria { get; set; }
        public Boolean Activo { get; set; }
        public string Imagen { get; set; }
    }
}
