/*
 * Holds one survey answer with its vote count and percentage, and exposes that percentage scaled
 * for a progress bar and formatted for display.
 */
using System;

using Xamarin.Forms;

namespace Velvozo.Models.CustomModels
{
    public class RespuestaCustom
    {
        public Int64 Id { get; set; }
        public Int64 IdEncuesta { get; set; }
        public String Respuesta1 { get; set; }
        public Double? Porcentaje { get; set; }
        public Int32? NumVotos { get; set; }
        public bool VisiblePorcentaje { get; set; }
        public bool Voto { get; set; }

        /// <summary>
        /// Porcentaje real de votacion
        /// </summary>
        public double PorcentajeProgressBar
        {
            get
            {
                // Porcentaje runs from 0 to 100, and dividing by 100 gives a value from 0 to 1.
                // For example, 45 becomes 0.45, and null becomes 0.
                return Porcentaje.GetValueOrDefault() / 100;
            }
        }

        /// <summary>
        /// Porcentaje votacion mostrado en la pantalla
        /// </summary>
        public string PorcentajeVotacion
        {
            get
            {
                // A null Porcentaje formats as an empty string and leaves only "%". The number
                // uses the current culture, so 12.5 may show as "12,5%".
                return string.Format("{0}{1}", Porcentaje, "%");
            }
        }
    }
}
