/*
 * Validates a name, email, password and confirmation together: name and email must be present, the
 * email well-formed, and both passwords at least eight characters and identical.
 */
using FluentValidation;

namespace BaseSystem.Core
{
    public class Identity_Name_Email_Password_ConfirmPassword_Validator : AbstractValidator<Identity_Name_Email_Password_ConfirmPassword>
    {
        public Identity_Name_Email_Password_ConfirmPassword_Validator()
        {
            // Unlike the name-and-description validators, this one sets no maximum length on the
            // name.
            RuleFor(x => x.Name)
                .NotEmpty()
                .WithMessage("A 'Megnevezés' kitöltése kötelező.");

            RuleFor(x => x.Email)
                .NotEmpty()
                .WithMessage("Az email cím megadása kötelező.")
                .EmailAddress()
                .WithMessage("Érvénytelen email cím.");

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
