/*
 * Query pair that names a zone id and the date to look up.
 */
using System;

namespace Velvozo.Models.CustomModels
{
    public class ConsultaHoras
    {
        public Int64 IdZona { get; set; }
        public DateTime FechaConsulta { get; set; }
    }
}
