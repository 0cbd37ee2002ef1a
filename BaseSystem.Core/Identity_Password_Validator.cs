/*
 * Requires a non-empty password of at least eight characters; a length failure uses the library's
 * default message.
 */
using FluentValidation;

namespace BaseSystem.Core
{
    public class Identity_Password_Validator : AbstractValidator<Identity_Password>
    {
        public Identity_Password_Validator()
        {
            RuleFor(x => x.Password)
                .NotEmpty()
                .WithMessage("A 'Jelszó' kitöltése kötelező.")
                .MinimumLength(8);
        }
    }
}
