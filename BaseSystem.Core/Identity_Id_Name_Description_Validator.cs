/*
 * Checks an id, name and description together: the id must be positive, the name non-empty and at
 * most 16 characters, and the description non-empty and at most 255.
 */
using FluentValidation;

namespace BaseSystem.Core
{
    public class Identity_Id_Name_Description_Validator : AbstractValidator<Identity_Id_Name_Description>
    {
        public Identity_Id_Name_Description_Validator()
        {
            // GreaterThan(0) rejects both zero and negatives, so Id = 0 fails and Id = 1 passes.
            RuleFor(x => x.Id)
                .GreaterThan(0)
                .WithMessage("Az azonosító csak pozitív egész szám lehet.");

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
