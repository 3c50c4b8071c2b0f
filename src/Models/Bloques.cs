/*
 * Block record like BloqueCasa, but typed with int rather than Int64 and Int32, and carrying a
 * list of its Propiedad entries.
 */
using System.Collections.Generic;

namespace Velvozo.Models
{
    public class Bloques
    {
        public int Id { get; set; }
        public int IdConjunto { get; set; }
        public int NumPropPiso { get; set; }
        public int NumPisos { get; set; }
        public string Nombre { get; set; }
        public List<Propiedad> Propiedad { get; set; }
    }
}
