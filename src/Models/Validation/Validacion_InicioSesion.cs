/*
 * FluentValidation rules for a Usuario login: Email must be a valid address and non-empty, and
 * Contrasenia must be non-empty.
 */
using FluentValidation;

namespace Velvozo.Models.Validation
{
    class Validacion_InicioSesion : AbstractValidator<Usuario>
    {
        public Validacion_InicioSesion()
        {
            // No custom message here, so a failure reports the library's default text.
            RuleFor(user => user.Email).EmailAddress();
            RuleFor(user => user.Contrasenia).NotEmpty().WithMessage("Escribe la contraseña");
            RuleFor(user => user.Email).NotEmpty().WithMessage("Escribe el email");

        }
    }
}
