/*
 * Requires a user id and a role id that are both above zero, and reports each failing id under its
 * own property.
 */
using FluentValidation;

namespace BaseSystem.Core
{
    public class Identity_UserId_RoleId_Validator : AbstractValidator<Identity_UserId_RoleId>
    {
        public Identity_UserId_RoleId_Validator()
        {
            RuleFor(x => x.UserId)
                .GreaterThan(0)
                .WithMessage("Az azonosító csak pozitív egész szám lehet.");

            RuleFor(x => x.RoleId)
                .GreaterThan(0)
                .WithMessage("Az azonosító csak pozitív egész szám lehet.");
        }
    }
}
