/*
 * Validates a password change: old password, new password and confirmation must each be non-empty
 * and at least eight characters, and the confirmation must equal the new password.
 */
using FluentValidation;

namespace BaseSystem.Core
{
    public class Identity_OldPassword_NewPassword_Validator : AbstractValidator<Identity_OldPassword_NewPassword>
    {
        public Identity_OldPassword_NewPassword_Validator()
        {
            RuleFor(x => x.OldPassword)
                .NotEmpty()
                .WithMessage("A 'Jelszó' kitöltése kötelező.")
                .MinimumLength(8);

            RuleFor(x => x.NewPassword)
                .NotEmpty()
                .WithMessage("A 'Jelszó' kitöltése kötelező.")
                .MinimumLength(8);

            RuleFor(x => x.ConfirmNewPassword)
                .NotEmpty()
                .WithMessage("A 'Jelszó' kitöltése kötelező.")
                .MinimumLength(8)
                .Equal(x => x.NewPassword)
                .WithMessage("A jelszavaknak egyezniük kell.");
        }
    }
}
