using System;
using Xamarin.Forms;

namespace Velvozo.Models.CustomModels
{
    /// <summary>
    /// This class raises no change notifications, so a bound view shows new colours only once the
    /// item is bound again.
    /// </summary>
    public class HorasAlquiler
    {
        /// <summary>
        /// Tiempo disponible para alquilar
        /// </summary>
        public DateTime hora { get; set; }
        /// <summary>
        /// Si el tiempo esta reservado o no
        /// </summary>
        public bool reservado { get; set; }
        /// <summary>
        /// Si el tiempo esta no esta reservado pero ya esta selecionado como hora de inicio
        /// </summary>
        public bool seleccionadoInicio { get; set; }
        /// <summary>
        /// Si el tiempo esta no esta reservado pero ya esta selecionado como hora de fin
        /// </summary>
        public bool seleccionadoFin { get; set; }
        /// <summary>
        /// Colores de la fila segun si esta reservado o no 
        /// </summary>
        public Color RowColor
        {
            get
            {
                // Reserved, start-selected and end-selected slots all share the same grey row, so
                // they cannot be told apart by colour.
                if (reservado || seleccionadoInicio || seleccionadoFin)
                {
                    return Color.FromHex("#e6e6e6");
                }
                else
                {
                    return Color.FromHex("#ffffff");
                }
            }
        }
        /// <summary>
        /// Colores del texto segun si esta reservado o no 
        /// </summary>
        public Color TextColor
        {
            get
            {
                // Uses the same condition as RowColor. Keep the two in step so text and row change
                // together.
                if (reservado || seleccionadoInicio || seleccionadoFin)
                {
                    return Color.FromHex("#999999");
                }
                else
                {
                    return Color.FromHex("#000000");
                }
            }
        }
    }
}
