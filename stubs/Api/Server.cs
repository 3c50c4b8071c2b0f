// Stand-in for the app's backend, a server that can't be had here: an ASP.NET Core minimal API
// bound to 127.0.0.1 that answers every path DataAccess calls, on data kept in memory and loaded
// at start from seed.json. It is the licence authority too: every complex is answered as not
// active (its licence ended).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Velvozo.Models;
using Velvozo.Models.CustomModels;

namespace Api
{
    public static class Server
    {
        const int Tipo_Administrativo = 1, Tipo_Domicilio = 2;
        const int Estado_Abierta = 1, Estado_Pendiente = 1;

        public static void Main(string[] args) => Create(args).Run();

        /// <summary>Builds the server on --urls (default http://127.0.0.1:5080) with fresh seed data.</summary>
        public static WebApplication Create(string[] args)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            if (builder.Configuration["urls"] == null)
                builder.WebHost.UseUrls("http://127.0.0.1:5080");
            var db = JsonConvert.DeserializeObject<Datos>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")));
            builder.Services.AddSingleton(db);
            var app = builder.Build();
            Map(app, db);
            return app;
        }

        static IResult Json(object value) => Results.Text(JsonConvert.SerializeObject(value), "application/json");

        static async Task<T> Body<T>(HttpRequest request)
        {
            using var reader = new StreamReader(request.Body);
            return JsonConvert.DeserializeObject<T>(await reader.ReadToEndAsync());
        }

        static T Copy<T>(object value) => JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(value));

        static bool Contiene(string texto, string busqueda)
            => string.IsNullOrEmpty(busqueda) || (texto ?? "").Contains(busqueda, StringComparison.OrdinalIgnoreCase);

        static void Map(WebApplication app, Datos db)
        {
            // The connection check asks the server's root.
            app.MapGet("/", () => "ok");

            PropiedadComplete Completa(Propiedad p)
            {
                var bloque = db.Bloques.First(b => b.Id == p.IdBloqueCasa);
                var conjunto = Copy<Conjunto>(db.Conjuntos.First(c => c.Id == bloque.IdConjunto));
                conjunto.Activo = false; // every licence has ended
                return new PropiedadComplete
                {
                    Propiedad = p,
                    BloqueCasa = bloque,
                    Conjunto = conjunto,
                    NombreCompletoPropiedad = conjunto.NombreConjunto + " - " + bloque.Nombre + " - " + p.NombrePropiedad,
                };
            }
            long ConjuntoDe(long idPropiedad) => Completa(db.Propiedades.First(p => p.Id == idPropiedad)).Conjunto.Id;

            app.MapPost("/api/App/InicioSesion", async (HttpRequest req) =>
            {
                var datos = await Body<Usuario>(req);
                lock (db)
                {
                    var usuario = db.Usuarios.FirstOrDefault(u => string.Equals(u.Email, datos.Email, StringComparison.OrdinalIgnoreCase) && u.Contrasenia == datos.Contrasenia);
                    if (usuario == null)
                        return Json(new Usuario());
                    usuario.UltimoIngreso = DateTime.Now;
                    var respuesta = Copy<Usuario>(usuario);
                    respuesta.Contrasenia = null;
                    return Json(respuesta);
                }
            });

            app.MapPost("/api/App/OlvidoContrasenia", async (HttpRequest req) =>
            {
                var datos = await Body<Usuario>(req);
                lock (db)
                {
                    if (!db.Usuarios.Any(u => string.Equals(u.Email, datos.Email, StringComparison.OrdinalIgnoreCase)))
                        return Json(false);
                    db.SolicitudesContrasenia.Add(datos.Email);
                    return Json(true);
                }
            });

            app.MapPost("/api/App/EditPerfilUsuario", async (HttpRequest req) =>
            {
                var datos = await Body<Usuario>(req);
                lock (db)
                {
                    var usuario = db.Usuarios.FirstOrDefault(u => u.Id == datos.Id);
                    if (usuario == null)
                        return Json(false);
                    usuario.Nombre = datos.Nombre;
                    usuario.Apellido = datos.Apellido;
                    usuario.Celular = datos.Celular;
                    return Json(true);
                }
            });

            app.MapGet("/api/App/GetPropiedades", (long IdUsuario) =>
            {
                lock (db)
                    return Json(db.UsuarioPropiedades.Where(up => up.IdUsuario == IdUsuario)
                        .Select(up => Completa(db.Propiedades.First(p => p.Id == up.IdPropiedad))).ToList());
            });

            app.MapGet("/api/App/GetPropiedad", (long IdPropiedad) =>
            {
                lock (db)
                {
                    var propiedad = db.Propiedades.FirstOrDefault(p => p.Id == IdPropiedad);
                    return Json(propiedad == null ? null : Completa(propiedad));
                }
            });

            // Notice board
            app.MapGet("/api/App/GetCategoriasAnucncios", () => { lock (db) return Json(db.CategoriasAnuncio); });

            List<AnuncioCategoria> Cartelera(long idConjunto, long? idCategoria) => db.Anuncios
                .Where(a => a.IdConjunto == idConjunto && a.Activo && (idCategoria == null || a.IdCategoria == idCategoria))
                .OrderByDescending(a => a.FechaPublicacion)
                .Select(a =>
                {
                    var item = Copy<AnuncioCategoria>(a);
                    item.NombreCategoria = db.CategoriasAnuncio.FirstOrDefault(c => c.Id == a.IdCategoria)?.Nombre;
                    item.HasContact = !string.IsNullOrEmpty(a.CelularContacto);
                    return item;
                }).ToList();

            app.MapGet("/api/App/GetCartelera", (long IdConjunto) => { lock (db) return Json(Cartelera(IdConjunto, null)); });
            app.MapGet("/api/App/GetCarteleraCategopria", (long IdConjunto, long IdCategoria) => { lock (db) return Json(Cartelera(IdConjunto, IdCategoria)); });

            app.MapPost("/api/App/PublicarAnuncio", async (HttpRequest req) =>
            {
                var anuncio = await Body<Anuncio>(req);
                lock (db)
                {
                    anuncio.Id = db.Anuncios.Select(a => a.Id).DefaultIfEmpty().Max() + 1;
                    db.Anuncios.Add(anuncio);
                    return Json(true);
                }
            });

            app.MapPost("/api/App/UploadPhoto", async (HttpRequest req) =>
            {
                var file = (await req.ReadFormAsync()).Files["file"];
                if (file == null)
                    return Results.BadRequest();
                using var bytes = new MemoryStream();
                await file.CopyToAsync(bytes);
                var nombre = Guid.NewGuid().ToString("N") + Path.GetExtension(file.FileName);
                lock (db)
                    db.Fotos[nombre] = bytes.ToArray();
                var url = $"{req.Scheme}://{req.Host}/api/App/Foto/{nombre}";
                return Results.Text(JsonConvert.SerializeObject(url), "application/json", statusCode: 201);
            });

            app.MapGet("/api/App/Foto/{nombre}", (string nombre) =>
            {
                lock (db)
                    return db.Fotos.TryGetValue(nombre, out var bytes) ? Results.Bytes(bytes, "image/jpeg") : Results.NotFound();
            });

            app.MapGet("/api/App/GetComentariosAnuncio", (long IdAnuncio) =>
            {
                lock (db)
                    return Json(db.Comentarios.Where(c => c.IdAnuncio == IdAnuncio).OrderBy(c => c.FechaPublicacion).ToList());
            });

            app.MapPost("/api/App/AddComentarioAnuncio", async (HttpRequest req) =>
            {
                var comentario = await Body<AnuncioComentario>(req);
                lock (db)
                {
                    comentario.IdComentario = db.Comentarios.Select(c => c.IdComentario).DefaultIfEmpty().Max() + 1;
                    comentario.visibleMarginLast = false;
                    db.Comentarios.Add(comentario);
                    return Json(true);
                }
            });

            // Complaints and requests
            app.MapGet("/api/App/GetTiposQuejasSolicitudes", () => { lock (db) return Json(db.Tipos); });
            app.MapGet("/api/App/GetTemasQuejasSolicitudes", () => { lock (db) return Json(db.Temas); });

            app.MapGet("/api/App/GetPropiedadesxConjunto", (long IdConjunto) =>
            {
                lock (db)
                    return Json(db.Bloques.Where(b => b.IdConjunto == IdConjunto).Select(b => new Bloques
                    {
                        Id = (int)b.Id,
                        IdConjunto = (int)b.IdConjunto,
                        Nombre = b.Nombre,
                        NumPisos = b.NumPisos,
                        NumPropPiso = b.NumPropPiso,
                        Propiedad = db.Propiedades.Where(p => p.IdBloqueCasa == b.Id).ToList(),
                    }).ToList());
            });

            app.MapPost("/api/App/CrearQueja", async (HttpRequest req) =>
            {
                var queja = await Body<QuejasSolicitude>(req);
                lock (db)
                {
                    queja.Id = db.Quejas.Select(q => q.Id).DefaultIfEmpty().Max() + 1;
                    queja.Estado = Estado_Abierta;
                    db.Quejas.Add(queja);
                    return Json(queja);
                }
            });

            app.MapPost("/api/App/ImagenesQueja", async (HttpRequest req) =>
            {
                var imagenes = await Body<List<ImagenesPQR>>(req);
                lock (db)
                {
                    foreach (var imagen in imagenes)
                    {
                        imagen.Id = db.ImagenesPQR.Select(i => i.Id).DefaultIfEmpty().Max() + 1;
                        db.ImagenesPQR.Add(imagen);
                    }
                    return Json(true);
                }
            });

            app.MapGet("/api/propietario/GetQuejasInfo", (long IdPropiedad) =>
            {
                lock (db)
                    return Json(db.Quejas.Where(q => q.IdPropiedad == IdPropiedad).OrderByDescending(q => q.FechaCreacion).Select(q => new QuejasInfo
                    {
                        Id = (int)q.Id,
                        IdPropiedad = (int)q.IdPropiedad,
                        Tipo = (int)q.Tipo,
                        Tema = (int)(q.Tema ?? 0),
                        BloqueCasa = q.BloqueCasa,
                        Piso = (int?)q.Piso,
                        NumAptoCasa = q.NumAptoCasa?.ToString(),
                        Persona = q.Persona,
                        Estado = q.Estado,
                        FechaCreacion = q.FechaCreacion,
                        FechaRespuesta = q.FechaRespuesta,
                        Comentario = q.Comentario,
                        Respuesta = q.Respuesta,
                        IdUsuarioAdmin = q.IdUsuarioAdmin,
                        Nombre = string.Join(" - ", new[] { db.Tipos.FirstOrDefault(t => t.Id == q.Tipo)?.Nombre, db.Temas.FirstOrDefault(t => t.Id == q.Tema)?.Nombre }.Where(n => n != null)),
                    }).ToList());
            });

            // Common areas
            app.MapGet("/api/App/GetZonas", (long IdConjunto) =>
            {
                lock (db)
                    return Json(db.Zonas.Where(z => z.IdConjunto == IdConjunto && z.Activo).ToList());
            });

            List<FechaReservaZonasComune> Ocupacion(long idZona)
            {
                var zona = db.Zonas.First(z => z.Id == idZona);
                var horas = new List<FechaReservaZonasComune>();
                foreach (var reserva in db.Reservas.Where(r => r.IdZona == idZona))
                {
                    var inicio = reserva.FechaInicio.Date.AddHours(reserva.FechaInicio.Hour);
                    for (var hora = inicio; hora < reserva.FechaFin; hora = hora.AddHours(1))
                        horas.Add(new FechaReservaZonasComune { Id = horas.Count + 1, Fecha = hora, IdReserva = reserva.Id, AllDate = false });
                }
                // A day is all booked when every hour from opening to closing is.
                int apertura = zona.HoraApertura?.Hour ?? 0, cierre = zona.HoraCierre?.Hour ?? 24;
                foreach (var dia in horas.GroupBy(h => h.Fecha.Date))
                {
                    var llenas = Enumerable.Range(apertura, cierre - apertura).All(h => dia.Any(o => o.Fecha.Hour == h));
                    foreach (var hora in dia)
                        hora.AllDate = llenas;
                }
                return horas;
            }

            app.MapGet("/api/App/GetOcupacionZona", (long idZona) => { lock (db) return Json(Ocupacion(idZona)); });

            app.MapPost("/api/Propietario/CreateReserva", async (HttpRequest req) =>
            {
                var reserva = await Body<Reserva>(req);
                lock (db)
                {
                    if (Ocupacion(reserva.IdZona).Any(o => o.Fecha >= reserva.FechaInicio.Date.AddHours(reserva.FechaInicio.Hour) && o.Fecha < reserva.FechaFin))
                        return Json(new Reserva());
                    reserva.Id = db.Reservas.Select(r => r.Id).DefaultIfEmpty().Max() + 1;
                    reserva.Estado = Estado_Pendiente;
                    reserva.FechaSolicitud = DateTime.Now;
                    db.Reservas.Add(reserva);
                    return Json(reserva);
                }
            });

            // Directories
            app.MapGet("/api/App/GetCategoriasDomicilio", (long IdConjunto) =>
            {
                lock (db)
                    return Json(db.CategoriasDirectorio.Where(c => c.IdConjunto == IdConjunto && c.Activo).ToList());
            });

            List<Directorio> Entradas(long idConjunto, int tipo) => db.Directorio.Where(d => d.IdConjunto == idConjunto && d.Tipo == tipo && d.Activo).ToList();

            app.MapGet("/api/App/GetDomicilio", (long IdConjunto, long Categoria) =>
            {
                lock (db)
                    return Json(Entradas(IdConjunto, Tipo_Domicilio).Where(d => d.Categoria == Categoria).ToList());
            });
            app.MapGet("/api/App/GetDirectorio", (long IdConjunto) => { lock (db) return Json(Entradas(IdConjunto, Tipo_Administrativo)); });
            app.MapGet("/api/App/GetDirectorioAdministrativoFiltro", (long IdConjunto, string Busqueda) =>
            {
                lock (db)
                    return Json(Entradas(IdConjunto, Tipo_Administrativo).Where(d => Contiene(d.Nombre, Busqueda) || Contiene(d.Telefono, Busqueda)).ToList());
            });

            List<DirectorioVecinal> Vecinos(long idConjunto) => db.UsuarioPropiedades
                .Select(up => (usuario: db.Usuarios.First(u => u.Id == up.IdUsuario), propiedad: Completa(db.Propiedades.First(p => p.Id == up.IdPropiedad))))
                .Where(v => v.usuario.PerfilPublico == true && v.propiedad.Conjunto.Id == idConjunto)
                .Select(v => new DirectorioVecinal
                {
                    NombreApellido = v.usuario.Nombre + " " + v.usuario.Apellido,
                    Email = v.usuario.Email,
                    Celular = v.usuario.Celular,
                    Imagen = v.usuario.Imagen,
                    NombrePropiedad = v.propiedad.BloqueCasa.Nombre + " " + v.propiedad.Propiedad.NombrePropiedad,
                }).ToList();

            app.MapGet("/api/App/GetDirectorioVecinos", (long IdConjunto) => { lock (db) return Json(Vecinos(IdConjunto)); });
            app.MapGet("/api/App/GetDirectorioVecinosFiltro", (long IdConjunto, string Busqueda) =>
            {
                lock (db)
                    return Json(Vecinos(IdConjunto).Where(v => Contiene(v.NombreApellido, Busqueda) || Contiene(v.Celular, Busqueda)).ToList());
            });

            app.MapGet("/api/App/GetArchivosManualesReportes", (long IdConjunto) =>
            {
                lock (db)
                    return Json(db.Archivos.Where(a => a.IdConjunto == IdConjunto).ToList());
            });

            // Polls
            Encuesta ConVotos(Encuesta e)
            {
                var encuesta = Copy<Encuesta>(e);
                encuesta.NumVotaciones = db.Votos.Count(v => v.IdEncuesta == e.Id);
                return encuesta;
            }

            app.MapGet("/api/App/GetAllEncuestas", (long IdConjunto) =>
            {
                lock (db)
                    return Json(db.Encuestas.Where(e => e.Idconjunto == IdConjunto && e.Active).Select(ConVotos).ToList());
            });

            app.MapGet("/api/App/GetEncuesta", (long IdEncuesta, long IdUsuario, long IdPropiedad) =>
            {
                lock (db)
                {
                    var encuesta = db.Encuestas.FirstOrDefault(e => e.Id == IdEncuesta);
                    if (encuesta == null)
                        return Json(null);
                    var votos = db.Votos.Where(v => v.IdEncuesta == IdEncuesta).ToList();
                    var voto = votos.FirstOrDefault(v => v.IdPropiedad == IdPropiedad);
                    return Json(new EncuestasRespuestaVoto
                    {
                        Encuesta = ConVotos(encuesta),
                        Voto = voto,
                        Voted = voto != null,
                        Respuesta = db.Respuestas.Where(r => r.IdEncuesta == IdEncuesta).Select(r =>
                        {
                            var numVotos = votos.Count(v => v.IdRespuesta == r.Id);
                            return new RespuestaCustom
                            {
                                Id = r.Id,
                                IdEncuesta = r.IdEncuesta,
                                Respuesta1 = r.Respuesta1,
                                NumVotos = numVotos,
                                Porcentaje = votos.Count == 0 ? 0 : Math.Round(numVotos * 100.0 / votos.Count, 1),
                                VisiblePorcentaje = voto != null,
                                Voto = voto?.IdRespuesta == r.Id,
                            };
                        }).ToList(),
                    });
                }
            });

            app.MapPost("/api/App/GuardarVoto", async (HttpRequest req) =>
            {
                var voto = await Body<Votos>(req);
                lock (db)
                {
                    if (db.Votos.Any(v => v.IdEncuesta == voto.IdEncuesta && v.IdPropiedad == voto.IdPropiedad))
                        return Json(false);
                    voto.Id = db.Votos.Select(v => v.Id).DefaultIfEmpty().Max() + 1;
                    db.Votos.Add(voto);
                    return Json(true);
                }
            });
        }
    }
}
