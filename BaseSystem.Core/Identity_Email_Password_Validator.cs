/*
 * Validates an email-and-password pair: the email must be present and well-formed, and the
 * password must have at least eight characters.
 */
using FluentValidation;

namespace BaseSystem.Core
{
    public class Identity_Email_Password_Validator : AbstractValidator<Identity_Email_Password>
    {
        public Identity_Email_Password_Validator()
        {
            RuleFor(x => x.Email)
                .NotEmpty()
                .WithMessage("Az email cím megadása kötelező.")
                .EmailAddress()
                .WithMessage("Érvénytelen email cím.");

            RuleFor(x => x.Password)
                .NotEmpty()
                .WithMessage("A 'Jelszó' kitöltése kötelező.")
                .MinimumLength(8);
        }
    }
}
