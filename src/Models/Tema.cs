/*
 * Topic with an id, a name and a string Tipo.
 */
using System;

namespace Velvozo.Models
{
    public class Tema
    {
        public Int64 Id { get; set; }
        public String Tipo { get; set; }
        public String Nombre { get; set; }
    }
}
