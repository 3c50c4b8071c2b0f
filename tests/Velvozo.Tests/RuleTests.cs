/*
 * Checks the hashing helper and two validators directly, without a session or backend. Tests
 * assert error codes and messages, including their order.
 */
using System.Linq;
using Velvozo.Helpers;
using Velvozo.Models;
using Velvozo.Models.Validation;
using Xunit;

namespace Velvozo.Tests
{
    public class RuleTests
    {
        [Fact]
        public void Md5HashIsLowerCaseHex()
        {
            // The expected value is the hash, in lower-case hex, of the password the sessions sign
            // in with.
            Assert.Equal("eb52fc9a4b3a81a2000a9e774d5aa515", Encryptor.MD5Hash("clave123"));
        }

        [Fact]
        public void SignInValidatorNamesEachMissingOrBadField()
        {
            var validator = new Validacion_InicioSesion();
            Assert.True(validator.Validate(new Usuario { Email = "ana@velvozo.example", Contrasenia = "x" }).IsValid);

            var bad = validator.Validate(new Usuario { Email = "ana", Contrasenia = "x" });
            Assert.Equal("EmailValidator", Assert.Single(bad.Errors).ErrorCode);

            var empty = validator.Validate(new Usuario { Email = "", Contrasenia = "" });
            // An empty email fails both the format check and the not-empty check. The format error
            // comes first, then the password's message, then the email's.
            Assert.Equal(new[] { "EmailValidator", "NotEmptyValidator", "NotEmptyValidator" }, empty.Errors.Select(e => e.ErrorCode));
            Assert.Equal(new[] { "Escribe la contraseña", "Escribe el email" }, empty.Errors.Skip(1).Select(e => e.ErrorMessage));
        }

        [Fact]
        public void ProfileValidatorNeedsNameSurnameAndMobile()
        {
            var result = new Validacion_EditarPerfil().Validate(new Usuario { Nombre = "Ana", Apellido = "", Celular = null });
            // Only surname and mobile fail, and a null mobile counts as missing.
            Assert.Equal(new[] { "Escribe el apellido", "Escribe el celular" }, result.Errors.Select(e => e.ErrorMessage));
        }
    }
}
