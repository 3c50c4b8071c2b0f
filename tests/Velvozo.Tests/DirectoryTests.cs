/*
 * Covers the deliveries directory, the general directory with its neighbours tab, manuals and
 * reports, and polls through a Session. Lists are read through Rows, calls through
 * PhoneCallTask.Numbers, and opened documents through Phone.OpenedUris. Failed loads are checked
 * by switching FailRequests on and off around "Reintentar".
 */
using System.Linq;
using Host;
using Plugin.Messaging;
using Velvozo.Models;
using Xunit;

namespace Velvozo.Tests
{
    /// <summary>Deliveries, directory, manuals and reports, polls.</summary>
    public class DirectoryTests
    {
        [Fact]
        public void DeliveriesListACategorysEntriesAndDialThem()
        {
            using var s = new Session();
            s.Home(1);
            s.Phone.Tap("Domicilios");
            Assert.Contains("label \"Restaurantes\"", s.Screen);
            Assert.Contains("label \"Droguerías\"", s.Screen);
            s.Phone.Tap("Restaurantes");
            Assert.Contains("== Restaurantes (Directorio) ==", s.Screen);
            Assert.Equal("label \"Pizzería Napoli\",label \"Sushi Go\"", s.Rows());
            s.Phone.Tap("Sushi Go");
            // Tapping a delivery entry dials it at once, with no confirmation.
            Assert.Equal("6013330002", PhoneCallTask.Numbers.Last());
        }

        [Fact]
        public void DeliveriesThatFailToLoadOfferARetry()
        {
            using var s = new Session();
            s.Home(1);
            s.FailRequests();
            s.Phone.Tap("Domicilios");
            s.AssertAlertWithoutLoading("Sin Conexión a internet");
            s.FailRequests(false);
            s.Phone.Answer("Reintentar");
            s.FailRequests();
            s.Phone.Tap("Restaurantes");
            s.AssertAlertWithoutLoading("Sin Conexión a internet");
            s.FailRequests(false);
            s.Phone.Answer("Reintentar");
            Assert.Equal("label \"Pizzería Napoli\",label \"Sushi Go\"", s.Rows());
        }

        [Fact]
        public void DirectoryAndManualsThatFailToLoadOfferARetry()
        {
            using var s = new Session();
            s.Home(1);
            s.FailRequests();
            s.Phone.Tap("Directorio");
            s.AssertAlertWithoutLoading("Sin Conexión a internet");
            s.FailRequests(false);
            s.Phone.Answer("Reintentar");
            // The directory raises two alerts after its load fails, and each needs its own
            // "Reintentar".
            s.Phone.Answer("Reintentar");
            Assert.Equal("label \"Administración\",label \"Portería\"", s.Rows());
            s.Phone.Back();
            s.FailRequests();
            s.Phone.Tap("Manuales y Reporte");
            s.AssertAlertWithoutLoading("Sin Conexión a internet");
            s.FailRequests(false);
            s.Phone.Answer("Reintentar");
            Assert.Equal(2, s.Rows().Split(',').Length);
        }

        [Fact]
        public void DirectoryFiltersTheAdministrativeEntriesAndDials()
        {
            using var s = new Session();
            s.Home(1);
            s.Phone.Tap("Directorio");
            Assert.Equal("label \"Administración\",label \"Portería\"", s.Rows());
            // The search ignores case: "PORT" matches one entry, and clearing the box brings back
            // both.
            s.Phone.Type("BuscadorItm", "PORT");
            Assert.Equal("label \"Portería\"", s.Rows());
            s.Phone.Type("BuscadorItm", "");
            Assert.Equal(2, s.Rows().Split(',').Length);
            // Picking a row dials that entry's number.
            s.Phone.Pick(2);
            Assert.Equal("6017654321", PhoneCallTask.Numbers.Last());
        }

        [Fact]
        public void NeighboursWithAPublicProfileAreFilteredAndDialled()
        {
            using var s = new Session();
            s.Home(1);
            s.Phone.Tap("Directorio");
            s.Phone.Tap("Vecinos");
            // Only neighbours with a public profile are listed, each with name, unit and phone.
            Assert.Contains("label \"Ana Ruiz\"\n    label \"Torre 1 Apto 202\"\n    label \"3004445566\"", s.Screen);
            Assert.DoesNotContain("Carlos", s.Screen);
            // A lower-case search matches a capitalised name.
            s.Phone.Type("BuscadorItm", "luis");
            Assert.Equal("label \"Luis Pérez\"", s.Rows());
            s.Phone.Pick(1);
            Assert.Equal("3007778899", PhoneCallTask.Numbers.Last());
        }

        [Fact]
        public void ManualsAreListedAndOpened()
        {
            using var s = new Session();
            s.Home(1);
            s.Phone.Tap("Manuales y Reporte");
            Assert.Contains("label \"Manual de convivencia\"\n    label \"February 1 2026\"", s.Screen);
            Assert.Equal(2, s.Rows().Split(',').Length);
            s.Phone.Tap("Reporte de gestión 2026");
            // Opening a manual or report launches its file address outside the app.
            Assert.Equal("https://archivos.example/lospinos/reporte-2026.pdf", Phone.OpenedUris.Last());
        }

        [Fact]
        public void PollVoteShowsTheResultsAndTheNewVoterCount()
        {
            using var s = new Session();
            s.Home(1);
            s.Phone.Tap("Encuestas");
            Assert.Equal("label \"¿En qué horario prefiere la piscina?\",label \"¿De qué color pintamos la fachada?\"", s.Rows());
            Assert.Contains("label \"Finalización  June 30 2027\"\n    label \"Votantes 1\"", s.Screen);
            s.Phone.Pick(1);
            Assert.Contains("label TxtTitulo \"Piscina\"", s.Screen);
            // Results stay hidden until the user votes.
            Assert.DoesNotContain("progress", s.Screen);
            s.Phone.Tap("Tarde");
            // After the vote each answer shows its share, a progress value from 0 to 1, and a
            // check on the user's choice.
            Assert.Contains("label \"50%\"\n    label \"Mañana\"\n    progress \"0.50\"\n  row 2:\n    label \"50%\"\n    label \"Tarde\"\n    progress \"0.50\"\n    image \"check.png\"", s.Screen);
            s.Phone.Tap("Mañana");
            // Choosing another answer changes the stored vote: the count stays at 2, and the last
            // vote now points to answer 2.
            Assert.Equal(2, s.Data.Votos.Count);
            Assert.Equal(2, s.Data.Votos.Last().IdRespuesta);
            s.Phone.Tap("Cerrar");
            Assert.Contains("label \"Votantes 2\"", s.Screen);
            s.Phone.Pick(2);
            // A vote for the second poll is stored under this property before voting, and voting
            // then ends in a "try again later" alert.
            s.Data.Votos.Add(new Votos { Id = 9, IdEncuesta = 2, IdRespuesta = 3, IdPropiedad = 1, IdUsuario = 3 });
            s.Phone.Tap("Gris");
            s.AssertAlertWithoutLoading("intenta mas tarde");
            s.Phone.Answer("entendido");
        }
    }
}
