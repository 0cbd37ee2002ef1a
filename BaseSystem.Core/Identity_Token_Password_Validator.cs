/*
 * Validates a token together with a new password and its confirmation, using the same token rules
 * as Identity_Token_Validator and the same password-pair rules as the registration validator.
 */
using FluentValidation;

namespace BaseSystem.Core
{
    public class Identity_Token_Password_Validator : AbstractValidator<Identity_Token_Password_ConfirmPassword>
    {
        public Identity_Token_Password_Validator()
        {
            RuleFor(x => x.Token)
                .NotEmpty()
                .WithMessage("A token nem lehet üres.")
                .MinimumLength(32)
                .WithMessage("A tokennek legalább 32 karakter hosszúnak kell lennie.")
                .Matches(@"^[A-Za-z0-9-_]+\.[A-Za-z0-9-_]+\.[A-Za-z0-9-_]*$")
                .WithMessage("A token formátuma érvénytelen");

            RuleFor(x => x.Password)
                .NotEmpty()
                .WithMessage("A 'Jelszó' kitöltése kötelező.")
                .MinimumLength(8)
                .WithMessage("A jelszónak minimum 8 karakter hosszúnak kell lennie.");

            RuleFor(x => x.ConfirmPassword)
                .NotEmpty()
                .WithMessage("A 'Jelszó' kitöltése kötelező.")
                .MinimumLength(8)
                .WithMessage("A jelszónak minimum 8 karakter hosszúnak kell lennie.")
                .Equal(x => x.Password)
                .WithMessage("A jelszavaknak egyezniük kell.");
        }
    }
}
