/*
 * Checks that a token is non-empty, at least 32 characters long, and made of three dot-separated
 * segments.
 */
using FluentValidation;

namespace BaseSystem.Core
{
    public class Identity_Token_Validator : AbstractValidator<Identity_Token>
    {
        public Identity_Token_Validator()
        {
            RuleFor(x => x.Token)
                .NotEmpty()
                .WithMessage("A token nem lehet üres.")
                .MinimumLength(32)
                .WithMessage("A tokennek legalább 32 karakter hosszúnak kell lennie.")
                .Matches(@"^[A-Za-z0-9-_]+\.[A-Za-z0-9-_]+\.[A-Za-z0-9-_]*$")
                .WithMessage("A token formátuma érvénytelen");
        }
    }
}
