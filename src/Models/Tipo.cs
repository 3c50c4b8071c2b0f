/*
 * Id and name pair; unlike Tema, it holds no Tipo.
 */
using System;

namespace Velvozo.Models
{
    public class Tipo
    {
        public Int64 Id { get; set; }
        public String Nombre { get; set; }
    }
}
