/*
 * Single unit inside a BloqueCasa, with a name, a string number, a floor and an EnMora flag.
 */
using System;

namespace Velvozo.Models
{
    public class Propiedad
    {
        public Int64 Id { get; set; }
        public Int64 IdBloqueCasa { get; set; }
        public String NombrePropiedad { get; set; }
        public String NumPropiedad { get; set; }
        public Boolean EnMora { get; set; }
        public Int32 Piso { get; set; }
    }
}
