/*
 * Checks name, email and password when there is no confirmation field; each property's rules run
 * on their own, so one bad field does not hide errors on another.
 */
using FluentValidation;

namespace BaseSystem.Core
{
    public class Identity_Name_Email_Password_Validator : AbstractValidator<Identity_Name_Email_Password>
    {
        public Identity_Name_Email_Password_Validator()
        {
            RuleFor(x => x.Name)
                .NotEmpty()
                .WithMessage("A 'Megnevezés' kitöltése kötelező.");

            RuleFor(x => x.Email)
                .NotEmpty()
                .WithMessage("Az email cím megadása kötelező.")
                .EmailAddress()
                .WithMessage("Érvénytelen email cím.");

            // Eight is the minimum length: "abcdefg" (7) fails and "abcdefgh" (8) passes.
            RuleFor(x => x.Password)
                .NotEmpty()
                .WithMessage("A 'Jelszó' kitöltése kötelező.")
                .MinimumLength(8)
                .WithMessage("A jelszónak minimum 8 karakter hosszúnak kell lennie.");
        }
    }
}
