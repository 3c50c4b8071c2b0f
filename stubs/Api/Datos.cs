// The backend stand-in's data: kept in memory, loaded at start from seed.json.
using System.Collections.Generic;
using Velvozo.Models;

namespace Api
{
    public class Datos
    {
        public List<Usuario> Usuarios { get; set; } = new();
        public List<Conjunto> Conjuntos { get; set; } = new();
        public List<BloqueCasa> Bloques { get; set; } = new();
        public List<Propiedad> Propiedades { get; set; } = new();
        public List<UsuarioPropiedade> UsuarioPropiedades { get; set; } = new();
        public List<CategoriaAnuncios> CategoriasAnuncio { get; set; } = new();
        public List<Anuncio> Anuncios { get; set; } = new();
        public List<AnuncioComentario> Comentarios { get; set; } = new();
        public List<Tipo> Tipos { get; set; } = new();
        public List<Tema> Temas { get; set; } = new();
        public List<QuejasSolicitude> Quejas { get; set; } = new();
        public List<ImagenesPQR> ImagenesPQR { get; set; } = new();
        public List<ZonasComune> Zonas { get; set; } = new();
        public List<Reserva> Reservas { get; set; } = new();
        public List<CategoriaDirectorio> CategoriasDirectorio { get; set; } = new();
        public List<Directorio> Directorio { get; set; } = new();
        public List<ArchivosConjunto> Archivos { get; set; } = new();
        public List<Encuesta> Encuestas { get; set; } = new();
        public List<Respuesta> Respuestas { get; set; } = new();
        public List<Votos> Votos { get; set; } = new();
        /// <summary>Emails that asked for a password reset.</summary>
        public List<string> SolicitudesContrasenia { get; set; } = new();
        /// <summary>Uploaded pictures by file name.</summary>
        public Dictionary<string, byte[]> Fotos { get; set; } = new();
    }
}
