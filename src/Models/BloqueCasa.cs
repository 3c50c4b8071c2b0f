/*
 * Block within one Conjunto, with its name, its floor count and the number of properties per
 * floor.
 */
using System;

namespace Velvozo.Models
{
    public class BloqueCasa
    {
        public Int64 Id { get; set; }
        public Int64 IdConjunto { get; set; }
        public Int32 NumPropPiso { get; set; }
        public Int32 NumPisos { get; set; }
        public String Nombre { get; set; }
    }
}
