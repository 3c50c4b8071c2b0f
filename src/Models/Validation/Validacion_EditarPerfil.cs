/*
 * FluentValidation rules for editing a Usuario: Nombre, Apellido and Celular must each be
 * non-empty, and each failure carries its own Spanish message.
 */
using FluentValidation;

namespace Velvozo.Models.Validation
{
    class Validacion_EditarPerfil : AbstractValidator<Usuario>
    {
        public Validacion_EditarPerfil()
        {
            RuleFor(user => user.Nombre).NotEmpty().WithMessage("Escribe el nombre");
            RuleFor(user => user.Apellido).NotEmpty().WithMessage("Escribe el apellido");
            RuleFor(user => user.Celular).NotEmpty().WithMessage("Escribe el celular");

        }
    }
}
