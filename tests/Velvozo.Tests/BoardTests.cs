/*
 * Drives the home page, notice board, new-post form and comments through a Session. Each test
 * opens home, taps controls by their visible text or image name, and reads Screen as a text dump
 * whose first line carries the page name in parentheses. Rows joins the label of each list row
 * with commas, and s.Data holds the records that the pages read and write. FailRequests(true)
 * makes the pages' requests fail, and FailRequests(false) lets them succeed again. Recovery is
 * checked by answering the alert, so a test's order of failing, answering and retrying matters.
 */
using System.IO;
using System.Linq;
using Host;
using Plugin.Messaging;
using Xunit;

namespace Velvozo.Tests
{
    /// <summary>Home, notice board, new post and comments.</summary>
    public class BoardTests
    {
        [Fact]
        public void HomeShowsThePropertyAndPaysThroughTheComplexAddress()
        {
            using var s = new Session();
            s.Home(1);
            var screen = s.Screen;
            Assert.Contains("== Conjunto Los Pinos (Principal) ==", screen);
            Assert.Contains("label TxtNombreUsuario \"Carlos Gómez\"", screen);
            Assert.Contains("label TxtBloqueCasa \"Torre 1 Apto 101\"", screen);
            Assert.Contains("image ImgConjunto \"https://fotos.example/lospinos.jpg\"", screen);
            Assert.Contains("label \"Zonas comunes\"", screen);
            // Pagar opens the complex's payment address outside the app, so the last URI opened is
            // checked.
            s.Phone.Tap("Pagar");
            Assert.Equal("https://pagos.example/lospinos", Phone.OpenedUris.Last());
        }

        [Fact]
        public void HomeHidesPaymentWithoutAddressAndBookingsInArrears()
        {
            using var s = new Session();
            // Per the test name, the complex opened by Home(8) has no payment address and its
            // property is in arrears, so both the Pagar row and the bookings row are hidden.
            s.Home(8);
            var screen = s.Screen;
            Assert.Contains("== Conjunto El Roble (Principal) ==", screen);
            Assert.DoesNotContain("Pagar", screen);
            Assert.DoesNotContain("Zonas comunes", screen);
        }

        /// <summary>
        /// Each row text must match the label exactly, including the leading space of " Quejas y
        /// Solicitudes".
        /// </summary>
        [Theory]
        [InlineData("Zonas comunes", "(ZonasComunes)")]
        [InlineData("Cartelera Vecinal", "(Cartelera)")]
        [InlineData(" Quejas y Solicitudes", "(QuejasSolicitudes)")]
        [InlineData("Domicilios", "(DirectorioCategorias)")]
        [InlineData("Manuales y Reporte", "(ManualesReportes)")]
        [InlineData("Directorio", "(Slider_Directorio)")]
        [InlineData("Encuestas", "(Encuestas)")]
        public void EachHomeRowOpensItsPage(string row, string page)
        {
            using var s = new Session();
            s.Home(1);
            s.Phone.Tap(row);
            // Only the first line of the dump names the page that is now on top.
            Assert.Contains(page, s.Screen.Split('\n')[0]);
        }

        [Fact]
        public void BoardListsThePostsAndFiltersByCategory()
        {
            using var s = new Session();
            s.Home(1);
            s.Phone.Tap("Cartelera Vecinal");
            Assert.Equal("label \"Perro perdido\",label \"Clases de guitarra\",label \"Vendo bicicleta\"", s.Rows());
            // Each post shows its author, unit, date in "MMMM d yyyy" form and category, in that
            // order.
            Assert.Contains("label \"Ana Ruiz\"\n    label \"Torre 1 Apto 202\"\n    label \"November 2 2026\"\n    label \"Ventas\"", s.Screen);
            s.Phone.Tap("Filtrar por categorias");
            Assert.Contains("text \"Todo\"", s.Screen);
            s.Phone.Tap("Ventas");
            Assert.Equal("label \"Vendo bicicleta\"", s.Rows());
            Assert.Contains("label TxtCategorias \"Ventas\"", s.Screen);
            // Opening a post's comments and coming back resets the filter: the label returns to
            // its placeholder and all three posts show again.
            s.Phone.Tap("comment2.png");
            s.Phone.Back();
            Assert.Contains("label TxtCategorias \"Filtrar por categorias\"", s.Screen);
            Assert.Equal(3, s.Rows().Split(',').Length);
            s.Phone.Tap("TxtCategorias");
            s.Phone.Tap("Todo");
            Assert.Equal(3, s.Rows().Split(',').Length);
            Assert.DoesNotContain("popup", s.Screen);
        }

        [Fact]
        public void BoardAndCommentsThatFailToLoadOrPostOfferARetry()
        {
            using var s = new Session();
            s.Home(1);
            s.FailRequests();
            s.Phone.Tap("Cartelera Vecinal");
            s.AssertAlertWithoutLoading("Sin Conexión a internet");
            s.FailRequests(false);
            // "Reintentar" reloads the board once requests succeed again.
            s.Phone.Answer("Reintentar");
            Assert.Equal(3, s.Rows().Split(',').Length);

            s.Phone.Tap("Filtrar por categorias");
            s.FailRequests();
            s.Phone.Tap("Ventas");
            // A failed filter offers only "Entendido", which closes the alert with no reload.
            s.AssertAlertWithoutLoading("Sin Conexión a internet");
            s.Phone.Answer("Entendido");

            // The 3 picks the third comment icon on the board.
            s.Phone.Tap("comment2.png", 3);
            s.AssertAlertWithoutLoading("Sin Conexión a internet");
            s.FailRequests(false);
            s.Phone.Answer("Reintentar");
            Assert.Equal("label \"Luis Pérez\",label \"Ana Ruiz\"", s.Rows());
            s.FailRequests();
            s.Phone.Type("EdTxtMessage", "Me interesa");
            s.Phone.Tap("Publicar");
            // A failed comment shows a different message from a failed load, and "Reintentar" only
            // closes the alert, so Publicar is tapped again.
            s.AssertAlertWithoutLoading("Ocurrio un error intena mas tarde");
            s.FailRequests(false);
            s.Phone.Answer("Reintentar");
            s.Phone.Tap("Publicar");
            // Three comments are the two already stored plus the one just posted.
            Assert.Equal(3, s.Data.Comentarios.Count);
        }

        [Fact]
        public void BoardCallsAPostsContactOnlyWhenConfirmed()
        {
            using var s = new Session();
            s.Home(1);
            s.Phone.Tap("Cartelera Vecinal");
            // PhoneCallTask.Numbers collects every dialled number, so the count taken before the
            // tap shows whether a call was made.
            var calls = PhoneCallTask.Numbers.Count;
            s.Phone.Tap("phone.png");
            Assert.Contains("Llamaras al telefono de contacto del anuncio Perro perdido", s.Screen);
            s.Phone.Answer("Cancelar");
            // Cancelling the confirmation dials nothing.
            Assert.Equal(calls, PhoneCallTask.Numbers.Count);
            s.Phone.Tap("phone.png", 2);
            s.Phone.Answer("Llamar");
            Assert.Equal("3004445566", PhoneCallTask.Numbers.Last());
            // Picking the first row raises the same call prompt as its phone icon; picking the
            // second raises no alert.
            s.Phone.Pick(1);
            s.Phone.Answer("Llamar");
            Assert.Equal("3001112233", PhoneCallTask.Numbers.Last());
            s.Phone.Pick(2);
            Assert.DoesNotContain("alert", s.Screen);
        }

        [Fact]
        public void NewPostWithAPhotoIsPublishedAndShown()
        {
            using var s = new Session();
            var photo = Path.GetTempFileName();
            // Three known bytes let the test check that exactly the file's contents reach storage.
            File.WriteAllBytes(photo, new byte[] { 1, 2, 3 });
            s.Home(1);
            s.Phone.Tap("Cartelera Vecinal");
            s.Phone.Tap("ic_add_white.png");
            Assert.Contains("(CrearAnuncio)", s.Screen);
            s.Phone.Tap("Selecciona una categoria");
            s.Phone.Tap("Servicios");
            Assert.Contains("label TxtCategoria \"Categoria : Servicios\"", s.Screen);
            // Queues the file that the next camera or gallery pick returns.
            s.Phone.Picture(photo);
            s.Phone.Tap("TxtImagen");
            s.Phone.Answer("Camara");
            Assert.Contains("image ImgPub \"" + photo + "\"", s.Screen);
            s.Phone.Type("EdTxtContacto", "3001112233");
            s.Phone.Type("Titulo", "Vendo mesa");
            s.Phone.Type("Descripcion", "Mesa de comedor");
            s.Phone.Tap("Crear");
            Assert.Contains("(Cartelera)", s.Screen);
            Assert.StartsWith("label \"Vendo mesa\"", s.Rows());
            var post = s.Data.Anuncios.Last();
            // The upload is stored in Fotos under the last path segment of the post's Imagen.
            Assert.Equal(new byte[] { 1, 2, 3 }, s.Data.Fotos[post.Imagen.Split('/').Last()]);
            Assert.Contains("image \"" + post.Imagen + "\"", s.Screen);
            // Clears the queued picture.
            s.Phone.Picture(null);
        }

        [Fact]
        public void NewPostThatFailsToLoadOrPublishCanBeTriedAgain()
        {
            using var s = new Session();
            s.Home(1);
            s.Phone.Tap("Cartelera Vecinal");
            s.FailRequests();
            s.Phone.Tap("ic_add_white.png");
            s.AssertAlertWithoutLoading("Sin Conexión a internet");
            s.FailRequests(false);
            s.Phone.Answer("Reintentar");
            s.Phone.Tap("Selecciona una categoria");
            s.Phone.Tap("Servicios");
            s.Phone.Type("Titulo", "Vendo mesa");
            s.Phone.Type("Descripcion", "Mesa de comedor");
            s.FailRequests();
            s.Phone.Tap("Crear");
            // A failed publish shows "Intentalo más tarde" and leaves the form filled in, so
            // tapping Crear again publishes it.
            s.AssertAlertWithoutLoading("Intentalo más tarde");
            s.Phone.Answer("Entendido");
            s.FailRequests(false);
            s.Phone.Tap("Crear");
            Assert.Contains("(Cartelera)", s.Screen);
            Assert.StartsWith("label \"Vendo mesa\"", s.Rows());
        }

        [Fact]
        public void NewPostListsMissingFieldsCountsCharactersAndDropsARemovedPhoto()
        {
            using var s = new Session();
            s.Home(1);
            s.Phone.Tap("Cartelera Vecinal");
            s.Phone.Tap("ic_add_white.png");
            s.Phone.Tap("Crear");
            // An empty form lists every missing field at once, in this order.
            Assert.Contains("- Es Necesario un titulo\n- Es Necesario una descripción\n- Es Necesario una categoria", s.Screen);
            s.Phone.Answer("Entendido");
            s.Phone.Type("Titulo", new string('t', 160));
            // The title is cut to 150 characters, and the counter falls to 0.
            Assert.Contains("editor Titulo \"" + new string('t', 150) + "\"", s.Screen);
            Assert.Contains("label MaxTitle \"0\"", s.Screen);
            s.Phone.Type("Descripcion", "abc");
            // The description limit is 500: "abc" leaves 500 − 3 = 497, and 501 characters are cut
            // to leave 0.
            Assert.Contains("label MaxDescription \"497\"", s.Screen);
            s.Phone.Type("Descripcion", new string('d', 501));
            Assert.Contains("label MaxDescription \"0\"", s.Screen);
            s.Phone.Tap("Crear");
            Assert.Contains("- Es Necesario una categoria", s.Screen);
            Assert.DoesNotContain("titulo", s.Screen);
            s.Phone.Answer("Entendido");

            var photo = Path.GetTempFileName();
            s.Phone.Picture(photo);
            s.Phone.Tap("TxtImagen");
            s.Phone.Answer("Galeria");
            s.Phone.Tap("TxtImagen");
            s.Phone.Answer("Eliminar");
            // Removing the picture hides ImgPub, so nothing is uploaded: Imagen stays null and
            // Fotos stays empty.
            Assert.DoesNotContain("ImgPub", s.Screen);
            s.Phone.Picture(null);
            s.Phone.Tap("TxtCategoria");
            s.Phone.Tap("Mascotas");
            s.Phone.Tap("Crear");
            Assert.Null(s.Data.Anuncios.Last().Imagen);
            Assert.Empty(s.Data.Fotos);
        }

        [Fact]
        public void CommentsArePublishedWithTheUsersNameAndPicture()
        {
            using var s = new Session();
            s.Home(1);
            s.Phone.Tap("Cartelera Vecinal");
            s.Phone.Tap("comment2.png", 3);
            Assert.Contains("(ComentariosPublicacion)", s.Screen);
            Assert.Equal("label \"Luis Pérez\",label \"Ana Ruiz\"", s.Rows());
            s.Phone.Tap("Publicar");
            // Publishing an empty message stores nothing; the count stays at the two seeded
            // comments.
            Assert.Equal(2, s.Data.Comentarios.Count);
            s.Phone.Type("EdTxtMessage", "Me interesa");
            s.Phone.Tap("Publicar");
            // After a post the editor is cleared, and the new comment shows the signed-in user's
            // name and picture.
            Assert.Contains("editor EdTxtMessage \"\"", s.Screen);
            Assert.Contains("label \"Carlos Gómez\"\n    label \"Me interesa\"", s.Screen);
            Assert.Contains("image \"https://fotos.example/carlos.jpg\"", s.Screen);
        }
    }
}
