/*
 * User record with name, contact details, an optional last-entry date, device, app version,
 * password, image and public-profile flag; both validators check it.
 */
using Velvozo.Helpers;
using System;

namespace Velvozo.Models
{
    public class Usuario
    { 
        public Int64 Id { get; set; }
        public String Nombre { get; set; }
        public String Apellido { get; set; }
        public String Email { get; set; }
        public String Celular { get; set; }
        public DateTime? UltimoIngreso { get; set; }
        public String Dispositivo { get; set; }
        public String VersionApp { get; set; }
        public String Contrasenia { get; set; }
        public string Imagen { get; set; }
        /// <summary>
        /// Nullable, so an unset value stays distinct from false.
        /// </summary>
        public bool? PerfilPublico { get; set; }
        
    }
}
