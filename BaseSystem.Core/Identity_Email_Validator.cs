/*
 * Requires the email to be present and in a valid address format, and gives each failure its own
 * message.
 */
using FluentValidation;

namespace BaseSystem.Core
{
    public class Identity_Email_Validator : AbstractValidator<Identity_Email>
    {
        public Identity_Email_Validator()
        {
            RuleFor(x => x.Email)
                .NotEmpty()
                .WithMessage("Az email cím megadása kötelező.")
                .EmailAddress()
                .WithMessage("Érvénytelen email cím.");
        }
    }
}
