/*
 * Requires both ids of a role–permission pair to be above zero; each failing id is reported
 * separately with the same message.
 */
using FluentValidation;

namespace BaseSystem.Core
{
    public class Identity_RoleId_PermissionId_Validator : AbstractValidator<Identity_RoleId_PermissionId>
    {
        public Identity_RoleId_PermissionId_Validator()
        {
            RuleFor(x => x.RoleId)
                .GreaterThan(0)
                .WithMessage("Az azonosító csak pozitív egész szám lehet.");

            RuleFor(x => x.PermissionId)
                .GreaterThan(0)
                .WithMessage("Az azonosító csak pozitív egész szám lehet.");
        }
    }
}
