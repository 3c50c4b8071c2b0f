/*
 * Flattened directory entry for a person, with name, email, mobile number, image and property
 * name.
 */
using System;

namespace Velvozo.Models.CustomModels
{
    public class DirectorioVecinal
    {
        public String NombreApellido { get; set; }
        public String Email { get; set; }
        public String Celular { get; set; }
        public String Imagen { get; set; }
        public String NombrePropiedad { get; set; }
    }
}
