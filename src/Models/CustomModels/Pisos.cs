/*
 * Int32 id and name pair for a floor entry.
 */
using System;

namespace Velvozo.Models.CustomModels
{
    /// <summary>
    /// Pisos class.
    /// </summary>
    public class Pisos
    {
        public Int32 Id { get; set; }
        public String Nombre { get; set; }
    }
}
