/*
 * Accepts only ids above zero; for example 0 or -3 fails with the single message below.
 */
using FluentValidation;

namespace BaseSystem.Core
{
    public class Identity_Id_Validator : AbstractValidator<Identity_Id>
    {
        public Identity_Id_Validator()
        {
            RuleFor(x => x.Id)
                .GreaterThan(0)
                .WithMessage("Az azonosító csak pozitív egész szám lehet.");
        }
    }
}
