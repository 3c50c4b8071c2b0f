/*
 * Combines a Propiedad with its Conjunto and BloqueCasa and a full display name, and derives a
 * text colour from the state of the Conjunto.
 */
using System;

using Xamarin.Forms;

namespace Velvozo.Models.CustomModels
{
    public class PropiedadComplete
    {
        public Propiedad Propiedad { get; set; }
        public Conjunto Conjunto { get; set; }
        public BloqueCasa BloqueCasa { get; set; }
        public String NombreCompletoPropiedad { get; set; }
        public Color TextColor
        {
            get
            {
                // A null Conjunto falls through to black, like an active one; only a Conjunto that
                // is present and inactive yields grey #B4B3B3.
                if (Conjunto != null)
                {
                    if (!Conjunto.Activo)
                    {
                        return Color.FromHex("#B4B3B3");
                    }
                    else
                    {
                        return Color.FromHex("#000000");
                    }
                }
                return Color.FromHex("#000000");
            }
        }
    }
}
