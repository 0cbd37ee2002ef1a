using FluentValidation;

namespace BaseSystem.Core
{
    /// <summary>
    /// Identity_Name validator class for validating the Identity_Name object with FluentValidation
    /// </summary>
    public class Identity_Name_Validator : AbstractValidator<Identity_Name>
    {
        /// <summary>
        /// Identity_Name validator class for validating the Identity_Name object with FluentValidation
        /// </summary>
        public Identity_Name_Validator()
        {
            // Only emptiness is checked: null, an empty string and whitespace-only names all fail
            // with this fixed Hungarian message, while any length or character set passes.
            RuleFor(x => x.Name)
                .NotEmpty()
                .WithMessage("A 'Megnevezés' kitöltése kötelező.");
        }
    }

    /// <summary>
    /// Identity_Description_Service_Method_HttpMethod_Path_IsPublic_IsDefault_IsActive validator class for validating the Identity_Description_Service_Method_HttpMethod_Path_IsPublic_IsDefault_IsActive object with FluentValidation
    /// </summary>
    public class Identity_Description_Service_Method_HttpMethod_Path_IsPublic_IsDefault_IsActive_Validator : AbstractValidator<Identity_Description_Service_Method_HttpMethod_Path_IsPublic_IsDefault_IsActive>
    {
        /// <summary>
        /// Identity_Description_Service_Method_HttpMethod_Path_IsPublic_IsDefault_IsActive validator class for validating the Identity_Description_Service_Method_HttpMethod_Path_IsPublic_IsDefault_IsActive object with FluentValidation
        /// </summary>
        public Identity_Description_Service_Method_HttpMethod_Path_IsPublic_IsDefault_IsActive_Validator()
        {
            // Each required field reports its own name through the {PropertyName} placeholder, so
            // one shared message template covers all five rules.
            RuleFor(x => x.Description)
                .NotEmpty()
                .WithMessage("A '{PropertyName}' mező kitöltése kötelező.");

            RuleFor(x => x.Service)
                .NotEmpty()
                .WithMessage("A '{PropertyName}' mező kitöltése kötelező.");

            RuleFor(x => x.Method)
                .NotEmpty()
                .WithMessage("A '{PropertyName}' mező kitöltése kötelező.");

            // HttpMethod is checked only for being filled in; a value outside the verbs used by
            // the client still passes this validator.
            RuleFor(x => x.HttpMethod)
                .NotEmpty()
                .WithMessage("A '{PropertyName}' mező kitöltése kötelező.");

            RuleFor(x => x.Path)
                .NotEmpty()
                .WithMessage("A '{PropertyName}' mező kitöltése kötelező.");
        }
    }
}
