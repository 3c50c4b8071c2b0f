/*
 * Image URL linked to a PQR record by IdPQR.
 */
using System;

using Xamarin.Forms;

namespace Velvozo.Models
{
    public class ImagenesPQR
    {
        public Int64 Id { get; set; }
        public Int64 IdPQR { get; set; }
        public string UrlImagen { get; set; }
    }
}
