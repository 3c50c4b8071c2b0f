/*
 * Static properties hold one Usuario and one PropiedadComplete that any code in the process can
 * read or replace.
 */
using Velvozo.Models;
using Velvozo.Models.CustomModels;

namespace Velvozo.DataGlobal
{
    class UserDataGlobal
    {
        public static Models.Usuario Localusuario { get; set; }
        public static PropiedadComplete PropiedadSelComplete { get; set; }
    }
}
