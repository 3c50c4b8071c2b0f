/*
 * Record for a file listed under one Conjunto, with its name, URL and publication date.
 */
using System;

namespace Velvozo.Models
{
    public class ArchivosConjunto
    {
        public Int64 Id { get; set; }
        public String Nombre { get; set; }
        public String UrlArchivo { get; set; }
        public DateTime FechaPublicacion { get; set; }
        public Int64 IdConjunto { get; set; }
    }
}
