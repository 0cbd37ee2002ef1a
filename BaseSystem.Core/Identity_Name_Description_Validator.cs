/*
 * Requires a non-empty name of at most 16 characters and a non-empty description of at most 255.
 */
using FluentValidation;

namespace BaseSystem.Core
{
    public class Identity_Name_Description_Validator : AbstractValidator<Identity_Name_Description>
    {
        public Identity_Name_Description_Validator()
        {
            RuleFor(x => x.Name)
                .NotEmpty()
                .WithMessage("A 'Megnevezés' kitöltése kötelező.")
                .MaximumLength(16);

            RuleFor(x => x.Description)
                .NotEmpty()
                .WithMessage("A 'Leírás' kitöltése kötelező.")
                .MaximumLength(255);
        }
    }
}
