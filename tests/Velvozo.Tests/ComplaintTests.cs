/*
 * Tests for a property's complaints and requests: the list, and creating a case through chained
 * pickers and an image sheet. Open signs in to property 1 and opens the list. Picker options and
 * image rows are read through Session.Rows, the line after each row header. Results are checked on
 * screen and in the backend's Quejas, ImagenesPQR and Fotos.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Velvozo.Tests
{
    /// <summary>Complaints and requests, and a new one.</summary>
    public class ComplaintTests
    {
        /// <summary>
        /// The session is returned undisposed, and each caller owns it through using. The leading
        /// space in the tap target is part of the button text as matched.
        /// </summary>
        static Session Open()
        {
            var s = new Session();
            s.Home(1);
            s.Phone.Tap(" Quejas y Solicitudes");
            return s;
        }

        [Fact]
        public void CasesOfThePropertyAreListed()
        {
            using var s = Open();
            Assert.Contains("label \"November 10 2026\"\n    label \"Solicitud - Parqueadero\"\n    label \"Solicito un cupo de parqueadero de visitantes\"", s.Screen);
            Assert.Single(s.Rows().Split(','));
        }

        [Fact]
        public void NewComplaintWithUnitAndPictureIsCreatedAndListed()
        {
            using var s = Open();
            // This two-byte file stands in for the photo. It is later compared with the bytes the
            // backend stored.
            var photo = Path.GetTempFileName();
            File.WriteAllBytes(photo, new byte[] { 7, 8 });
            s.Phone.Tap("ic_add_white.png");
            s.Phone.Tap("Me estoy quejando de");
            Assert.Equal("text \"Queja\",text \"Solicitud\",text \"Felicitación\"", s.Rows());
            s.Phone.Tap("Queja");
            s.Phone.Tap("Tema de la queja");
            Assert.Equal("text \"Ruido\",text \"Mascotas\",text \"Zonas comunes\"", s.Rows());
            s.Phone.Tap("Ruido");
            s.Phone.Tap("Torre o bloque");
            Assert.Equal("text \"Torre 1\",text \"Torre 2\"", s.Rows());
            s.Phone.Tap("Torre 1");
            s.Phone.Tap("TxtPiso");
            Assert.Equal("text \"Piso 1\",text \"Piso 2\",text \"Piso 3\"", s.Rows());
            s.Phone.Tap("Piso 2");
            s.Phone.Tap("Numero apartamento");
            Assert.Equal("text \"201\",text \"202\"", s.Rows());
            s.Phone.Tap("202");
            Assert.Contains("label TxtNumApto \"Numero apartamento : 202\"", s.Screen);

            // The picture is set only after the first tap. Camera and gallery each then add one
            // row (two in all), and deleting one leaves one, which the label counts as "(1)".
            s.Phone.Tap("Agregar imagen");
            s.Phone.Picture(photo);
            s.Phone.Tap("Agregar imagen");
            s.Phone.Answer("Camara");
            s.Phone.Tap("Agregar imagen");
            s.Phone.Answer("Galeria");
            Assert.Equal(2, s.Rows().Split(',').Length);
            s.Phone.Pick(1);
            s.Phone.Answer("Eliminar");
            Assert.Single(s.Rows().Split(','));
            s.Phone.Tap("Listo");
            Assert.Contains("label TxtAgregarImagen \"Agregar imagen (1)\"", s.Screen);
            s.Phone.Picture(null);

            s.Phone.Type("EdTxtComentarios", "Ruido en la noche");
            s.Phone.Tap("Crear");
            // This is case 2 because property 1 already has one case.
            Assert.Contains("label TxtNumCaso \"No. Caso 2\"", s.Screen);
            s.Phone.Back();
            Assert.StartsWith("label \"", s.Rows());
            Assert.Contains("label \"Queja - Ruido\"\n    label \"Ruido en la noche\"", s.Screen);
            var caso = s.Data.Quejas.Last();
            // The chosen labels are stored as backend ids, not as their text: Torre 1 is 1, Piso 2
            // is 2 and apartment 202 is 4.
            Assert.Equal((1L, 2L, 4L), (caso.BloqueCasa.Value, caso.Piso.Value, caso.NumAptoCasa.Value));
            var imagen = Assert.Single(s.Data.ImagenesPQR);
            // The single image belongs to case 2. Its stored photo, keyed by the last path segment
            // of UrlImagen, holds the same two bytes.
            Assert.Equal(2, imagen.IdPQR);
            Assert.Equal(new byte[] { 7, 8 }, s.Data.Fotos[imagen.UrlImagen.Split('/').Last()]);
        }

        [Fact]
        public void NewComplaintNeedsATypeAndAComment()
        {
            using var s = Open();
            s.Phone.Tap("ic_add_white.png");
            // Choosing a topic before a type, or creating with no type or no comment, each raises
            // its own alert. Quejas still holds only the existing case afterwards.
            s.Phone.Tap("Tema de la queja");
            Assert.Contains("Selecciona tipo de queja o solicitud", s.Screen);
            s.Phone.Answer("Entendido");
            s.Phone.Tap("Crear");
            Assert.Contains("El tipo de queja o solicitud es obligatorio", s.Screen);
            s.Phone.Answer("Entendido");
            s.Phone.Tap("Me estoy quejando de");
            s.Phone.Tap("Solicitud");
            s.Phone.Tap("Crear");
            Assert.Contains("El Comentario es obligatorio", s.Screen);
            s.Phone.Answer("Entendido");
            Assert.Single(s.Data.Quejas);
        }

        [Fact]
        public void TypeChoosesTheTopicsAndRowsAndABlockClearsFloorAndUnit()
        {
            using var s = Open();
            s.Phone.Tap("ic_add_white.png");
            s.Phone.Tap("Me estoy quejando de");
            s.Phone.Tap("Felicitación");
            // A "Felicitación" hides the topic and block fields, and switching back to "Queja"
            // shows them again. A floor can't be chosen before a block.
            Assert.DoesNotContain("TxtTema", s.Screen);
            Assert.DoesNotContain("TxtTorreBloque", s.Screen);
            s.Phone.Tap("TxtTipo");
            s.Phone.Tap("Queja");
            s.Phone.Tap("TxtPiso");
            Assert.Contains("Selecciona bloque o torre", s.Screen);
            s.Phone.Answer("Entendido");
            s.Phone.Tap("TxtTorreBloque");
            s.Phone.Tap("Torre 2");
            s.Phone.Tap("TxtPiso");
            s.Phone.Tap("Piso 1");
            s.Phone.Tap("TxtNumApto");
            // Torre 2, Piso 1 offers only apartment 101.
            Assert.Equal("text \"101\"", s.Rows());
            s.Phone.Tap("101");
            // Choosing a new block resets floor and apartment to their placeholder labels.
            s.Phone.Tap("TxtTorreBloque");
            s.Phone.Tap("Torre 1");
            Assert.Contains("label TxtPiso \"Piso\"", s.Screen);
            Assert.Contains("label TxtNumApto \"Numero apartamento\"", s.Screen);
        }
    }
}
