/*
 * Named entry attached to one Propiedad by its id.
 */
using System;

namespace Velvozo.Models
{
    public class Deposito
    {
        public Int64 Id { get; set; }
        public Int64 IdPropiedad { get; set; }
        public String Nombre { get; set; }
    }
}
