/*
 * Link that pairs one user id with one Propiedad id.
 */
using System;

namespace Velvozo.Models
{
    /// <summary>
    /// UsuarioPropiedade class.
    /// </summary>
    public class UsuarioPropiedade
    {
        public Int64 IdPropiedad { get; set; }
        public Int64 IdUsuario { get; set; }
    }
}
