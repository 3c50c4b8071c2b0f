/*
 * Holds the data needed to load a calendar: a start and end date, the rentable hours, and which
 * invoker asked for it.
 */
using Velvozo.Models.Enums;
using System;
using System.Collections.Generic;

namespace Velvozo.Models.CustomModels
{
    public class CargaCalendario
    {
        public DateTime FechaInicioCalendario { get; set; }
        public DateTime FechaFinCalendario { get; set; }
        public List<HorasAlquiler> HorasParaAlquiler { get; set; }
        public InvokerCalendar Invoker { get; set; }
    }
}
