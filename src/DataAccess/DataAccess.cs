/*
 * Wraps the app's calls to a REST API. Each public method builds a relative path, with query
 * values for reads or a JSON body from ToJson for writes, and hands it to one of three private
 * helpers: GetData, PostData or PostImage. Each helper fills ApiUriObtetoProductos, sends the
 * request with a new HttpClient, and maps the status code to a deserialized result, a default
 * value or a thrown exception. The only state the methods share is the two URI fields and the evt
 * event that FinishRequest sets. CheckForInternetConnection stands apart and only probes
 * UriConexion.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Velvozo.Models;
using Velvozo.Models.CustomModels;
using System.Net.Http;
using System.Threading.Tasks;
using System.Net;
using System.IO;
using System.Threading;
using System.Net.Http.Headers;

namespace Velvozo.DataAccess
{
    public class DataAccess
    {
        /// <summary>
        /// This is a format template whose {0} receives the relative path given by each public
        /// method. For example, "App/GetZonas?IdConjunto=7" is placed right after the "/api/"
        /// segment. Every request is built from this field, so changing it moves all calls.
        /// </summary>
        public static string ApiUriObtetoProductos = "https://apiprod.example/api/{0}";
        /// <summary>The address asked to tell whether there is a connection.</summary>
        public static string UriConexion = "http://www.google.com";

        /// <summary>
        /// Returns the Usuario that the server deserializes from a 200 or 201 response. Any status
        /// that PostData does not list gives null.
        /// </summary>
        public static async Task<Usuario> InicioSesion(Usuario User)
        {
            return await PostData<Usuario>(User.ToJson(), "App/InicioSesion");
        }

        public static async Task<List<PropiedadComplete>> GetPropiedades(long IdUsuario)
        {
            return await GetData<List<PropiedadComplete>>(string.Format("App/GetPropiedades?IdUsuario={0}", IdUsuario));
        }

        public static async Task<PropiedadComplete> GetPropiedad(long IdPropiedad)
        {
            return await GetData<PropiedadComplete>(string.Format("App/GetPropiedad?IdPropiedad={0}", IdPropiedad));
        }

        public static async Task<List<ZonasComune>> GetZonas(long IdConjunto)
        {
            return await GetData<List<ZonasComune>>(string.Format("App/GetZonas?IdConjunto={0}", IdConjunto));
        }

        /// <summary>
        /// Sends the HorasAlquiler as a JSON body with POST rather than as query values. The result
        /// is the list of DateTime values found in the response.
        /// </summary>
        public static async Task<List<DateTime>> GetHoras(HorasAlquiler horasAlquiler)
        {
            return await PostData<List<DateTime>>(horasAlquiler.ToJson(), "App/GetHoras");
        }

        public static async Task<List<Directorio>> GetDomicilio(long IdConjunto, long Categoria)
        {
            return await GetData<List<Directorio>>(string.Format("App/GetDomicilio?IdConjunto={0}&Categoria={1}", IdConjunto, Categoria));
        }

        public static async Task<List<CategoriaDirectorio>> GetCategoriasDomicilio(long IdConjunto)
        {
            return await GetData<List<CategoriaDirectorio>>(string.Format("App/GetCategoriasDomicilio?IdConjunto={0}", IdConjunto));
        }

        public static async Task<List<Directorio>> GetDirectorio(long IdConjunto)
        {
            return await GetData<List<Directorio>>(string.Format("App/GetDirectorio?IdConjunto={0}", IdConjunto));
        }

        /// <summary>
        /// Returns false not only when the server answers false, but also for any status PostData
        /// does not map, because default(bool) is false.
        /// </summary>
        public static async Task<bool> PublicarAnuncio(Anuncio Anuncio)
        {
            return await PostData<bool>(Anuncio.ToJson(), "App/PublicarAnuncio");
        }

        public static async Task<QuejasSolicitude> CrearQueja(QuejasSolicitude quejasSolicitudes)
        {
            return await PostData<QuejasSolicitude>(quejasSolicitudes.ToJson(), "App/CrearQueja");
        }

        public static async Task<List<AnuncioCategoria>> GetCartelera(long IdConjunto)
        {
            return await GetData<List<AnuncioCategoria>>(string.Format("App/GetCartelera?IdConjunto={0}", IdConjunto));
        }
        public static async Task<List<AnuncioCategoria>> GetCarteleraCategoria(long IdConjunto,long IdCategoria)
        {
            return await GetData<List<AnuncioCategoria>>(string.Format("App/GetCarteleraCategopria?IdConjunto={0}&IdCategoria={1}", IdConjunto, IdCategoria));
        }

        public static async Task<List<Tema>> GetTemasQuejasSolicitudes()
        {
            return await GetData<List<Tema>>("App/GetTemasQuejasSolicitudes");
        }

        public static async Task<List<Tipo>> GetTiposQuejasSolicitudes()
        {
            return await GetData<List<Tipo>>("App/GetTiposQuejasSolicitudes");
        }

        public static async Task<List<Bloques>> GetPropiedadesxConjunto(long IdConjunto)
        {
            return await GetData<List<Bloques>>(string.Format("App/GetPropiedadesxConjunto?IdConjunto={0}", IdConjunto));
        }

        public static async Task<List<QuejasInfo>> GetQuejas(long Idpropiedad)
        {
            // This endpoint is routed under "propietario/" rather than the "App/" segment the
            // other reads use.
            return await GetData<List<QuejasInfo>>(string.Format("propietario/GetQuejasInfo?IdPropiedad={0}", Idpropiedad));
        }

        /// <summary>
        /// Posts the whole list as a single JSON array in one request.
        /// </summary>
        public static async Task<bool> ImagenesQueja(List<ImagenesPQR> Imagenes)
        {
            return await PostData<bool>(Imagenes.ToJson(), "App/ImagenesQueja");
        }
        /// <summary>
        /// The given content is changed in place by PostImage, which sets its headers. The result
        /// is the response body, or an empty string.
        /// </summary>
        public static async Task<string> UploadImage(ByteArrayContent File)
        {
            return await PostImage(File, "App/UploadPhoto");
        }

        public static async Task<List<ArchivosConjunto>> GetArchivosManualesReportes(long IdConjunto)
        {
            return await GetData<List<ArchivosConjunto>>(string.Format("App/GetArchivosManualesReportes?IdConjunto={0}", IdConjunto));
        }

        public static async Task<bool> EditPerfilUsuario(Usuario Usuario)
        {
            return await PostData<bool>(Usuario.ToJson(), "App/EditPerfilUsuario");
        }

        public static async Task<List<CategoriaAnuncios>> GetCategoriasAnuncios()
        {
            return await GetData<List<CategoriaAnuncios>>("App/GetCategoriasAnucncios");
        }

        /// <summary>
        /// Goes through the "Propietario/" segment, unlike the other writes.
        /// </summary>
        public static async Task<Reserva> CreateReserva(Reserva dataReserva)
        {
            return await PostData<Reserva>(dataReserva.ToJson(), "Propietario/CreateReserva");
        }

        public static async Task<List<FechaReservaZonasComune>> GetOcupacionZonas(long idZona)
        {
            return await GetData<List<FechaReservaZonasComune>>(string.Format("App/GetOcupacionZona?idZona={0}", idZona));
        }

        public static async Task<bool> OlvidoContrasenia(Usuario User)
        {
            return await PostData<bool>(User.ToJson(), "App/OlvidoContrasenia");
        }

        public static async Task<List<Encuesta>> GetAllEncuestas(long IdConjunto)
        {
            return await GetData<List<Encuesta>>(string.Format("App/GetAllEncuestas?IdConjunto={0}", IdConjunto));
        }

        public static async Task<EncuestasRespuestaVoto> GetEncuesta(long IdEncuesta, long IdUsuario, long IdPropiedad)
        {
            return await GetData<EncuestasRespuestaVoto>(string.Format("App/GetEncuesta?IdEncuesta={0}&IdUsuario={1}&IdPropiedad={2}", IdEncuesta, IdUsuario, IdPropiedad));
        }

        public static async Task<bool> GuardarVoto(Votos Voto)
        {
            return await PostData<bool>(Voto.ToJson(), "App/GuardarVoto");
        }

        public static async Task<List<DirectorioVecinal>> GetDirectorioVecinos(long IdConjunto)
        {
            return await GetData<List<DirectorioVecinal>>(string.Format("App/GetDirectorioVecinos?IdConjunto={0}", IdConjunto));
        }

        public static async Task<List<DirectorioVecinal>> GetDirectorioVecinosFiltro(long IdConjunto,string Busqueda)
        {
            // A null Busqueda becomes an empty value. The text is escaped so that spaces and
            // ampersands do not split the query; for example, "Ana & Luis" is sent as
            // "Ana%20%26%20Luis".
            return await GetData<List<DirectorioVecinal>>(string.Format("App/GetDirectorioVecinosFiltro?IdConjunto={0}&Busqueda={1}", IdConjunto, Uri.EscapeDataString(Busqueda ?? "")));
        }

        public static async Task<List<Directorio>> GetDirectorioAdministrativoFiltro(long IdConjunto, string Busqueda)
        {
            return await GetData<List<Directorio>>(string.Format("App/GetDirectorioAdministrativoFiltro?IdConjunto={0}&Busqueda={1}", IdConjunto, Uri.EscapeDataString(Busqueda ?? "")));
        }

        public static async Task<bool> AddComentarioAnuncio(AnuncioComentario Comentario)
        {
            return await PostData<bool>(Comentario.ToJson(), "App/AddComentarioAnuncio");
        }

        public static async Task<List<AnuncioComentario>> GetComentariosAnuncio(long IdAnuncio)
        {
            return await GetData<List<AnuncioComentario>>(string.Format("App/GetComentariosAnuncio?IdAnuncio={0}",IdAnuncio));
        }

        /// <summary>
        /// POSTs objString as a UTF-8 application/json body to the filled-in template and turns the
        /// status into a result. A 200 or 201 response is deserialized to T. A 406 or 422 response
        /// throws HttpRequestException with the body as its message. A 500 response throws the body
        /// deserialized as an Exception. Every other status, including 302, returns default(T),
        /// which is null for reference types and false for bool.
        /// </summary>
        private static async Task<T> PostData<T>(string objString, string baseUri)
        {

            try
            {
                var urlBase = string.Format(ApiUriObtetoProductos, baseUri);
                var client = new HttpClient { BaseAddress = new Uri(urlBase) };
                client.BaseAddress = new Uri(ApiUriObtetoProductos);
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("*/*"));
                // Every POST carries this extra header, JSON: postValues. GetData and PostImage do
                // not send it.
                client.DefaultRequestHeaders.Add("JSON", "postValues");
                // The full absolute URL is passed here, so the request goes to urlBase whatever
                // BaseAddress holds.
                var response = await client.PostAsync(urlBase, new StringContent(objString, Encoding.UTF8,
                    "application/json"));

                var content = await response.Content.ReadAsStringAsync();
                switch (response.StatusCode)
                {
                    case HttpStatusCode.NotAcceptable:
                    case (HttpStatusCode)422:
                        throw new HttpRequestException(content);
                    case HttpStatusCode.Created:
                    case HttpStatusCode.OK:
                        return Json.FromJson<T>(content);
                    case HttpStatusCode.InternalServerError:
                        {
                            throw Json.FromJson<Exception>(content);
                        }
                    default:
                        {
                            return default(T);
                        }
                }
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        /// <summary>
        /// GETs the filled-in template. A 200, 201 or 302 response is deserialized to T, a 422
        /// throws HttpRequestException, and a 500 throws the body as an Exception. Every other
        /// status, such as 404, returns default(T), so GetPropiedad would give null and the list
        /// methods would give null rather than an empty list.
        /// </summary>
        private static async Task<T> GetData<T>(string baseUri)
        {
            try
            {
                var urlBase = string.Format(ApiUriObtetoProductos, baseUri);
                var client = new HttpClient { BaseAddress = new Uri(urlBase) };
                var response = await client.GetAsync(urlBase);
                // RequestMessage holds the request as it was finally sent, after any automatic
                // redirects. If that URI no longer contains "api", the call throws
                // LanvaniaErrorConexion before the body is read or the status is examined.
                var validUri = response.RequestMessage.RequestUri.ToString().Contains("api");
                if (!validUri)
                {
                    throw new LanvaniaErrorConexion();
                }
                var content = await response.Content.ReadAsStringAsync();
                switch (response.StatusCode)
                {
                    case HttpStatusCode.Created:
                        return Json.FromJson<T>(content);
                    case (HttpStatusCode)422:
                        throw new HttpRequestException(content);
                    case HttpStatusCode.Found:
                        return Json.FromJson<T>(content);
                    case HttpStatusCode.OK:
                        return Json.FromJson<T>(content);
                    case HttpStatusCode.InternalServerError:
                        {
                            throw Json.FromJson<Exception>(content);
                        }
                    default:
                        {
                            return default(T);
                        }
                }
            }
            catch (Exception ex)
            {
                throw (ex);
            }

        }

        /// <summary>
        /// Wraps the file in multipart/form-data under the field name "file", with content type
        /// application/octet-stream. The file name is a new GUID plus ".jpg", so repeated uploads
        /// never share a name. Only a 201 response returns the body. A 500 throws the body
        /// deserialized as an Exception. A 400 and every other status return an empty string, so
        /// callers cannot tell these cases apart by the result.
        /// </summary>
        private static async Task<string> PostImage(ByteArrayContent file, string baseUri)
        {
            try
            {
                file.Headers.ContentType = MediaTypeHeaderValue.Parse("application/octet-stream");
                file.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
                {
                    Name = "file",
                    FileName = Guid.NewGuid() + ".jpg"
                };
                var urlBase = string.Format(ApiUriObtetoProductos, baseUri);
                var client = new HttpClient { BaseAddress = new Uri(urlBase) };
                var multipartContent = new MultipartFormDataContent();
                multipartContent.Add(file);
                var response = await client.PostAsync(urlBase, multipartContent);
                // This is the same redirect check as in GetData. It runs after the upload has
                // already been sent.
                var validUri = response.RequestMessage.RequestUri.ToString().Contains("api");
                if (!validUri)
                {
                    throw new LanvaniaErrorConexion();
                }
                var content = await response.Content.ReadAsStringAsync();
                switch (response.StatusCode)
                {
                    case HttpStatusCode.Created:
                        return content;
                    case HttpStatusCode.InternalServerError:
                        {
                            throw Json.FromJson<Exception>(content);
                        }
                    case HttpStatusCode.BadRequest:
                        return string.Empty;
                    default:
                        return "";
                }
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        /// <summary>
        /// Returns true for any HTTP response at all, because GetAsync does not throw on
        /// non-success statuses; a 404 or 500 from UriConexion still counts as connected. Only an
        /// exception, such as a name resolution failure, a refused connection or a timeout, gives
        /// false.
        /// </summary>
        public static async Task<bool> CheckForInternetConnection()
        {
            try
            {
                var client = new HttpClient { BaseAddress = new Uri(UriConexion) };
                await client.GetAsync(UriConexion);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Created unsignaled. FinishRequest is the only code shown that sets it, and it is never
        /// reset here, so once set it stays signaled for every later waiter.
        /// </summary>
        static ManualResetEvent evt = new ManualResetEvent(false);

        /// <summary>
        /// Callback for an asynchronous HttpWebRequest response. result.AsyncState must be the
        /// HttpWebRequest that started the call, since EndGetResponse is invoked on it. evt is set
        /// only after EndGetResponse returns, so a thread waiting on evt resumes once the response
        /// has arrived.
        /// </summary>
        private static void FinishRequest(IAsyncResult result)
        {
            var request = result.AsyncState as HttpWebRequest;
            var response = request.EndGetResponse(result);
            evt.Set();
        }
    }
}
