/*
 * Plain data carriers with public get/set auto-properties and no behaviour, each named after the
 * fields it holds. Every string starts as an empty string and every list as a new empty list. Each
 * int and bool keeps its language default of 0 or false, so a freshly built object holds no null
 * except the nullable CreatedAt. The only inheritance is the last class, which extends the
 * permission description with an Id.
 */
using System;
using System.Collections.Generic;

namespace BaseSystem.Core
{
    /// <summary>
    /// Request body carrying a single token string; defaults to empty so it is never null before
    /// validation.
    /// </summary>
    public class Identity_Token
    {
        public string Token { get; set; } = string.Empty;
    }

    public class Identity_Email
    {
        public string Email { get; set; } = string.Empty;
    }

    public class Identity_Id
    {
        /// <summary>
        /// Defaults to 0, which the id validators reject, so a missing id fails.
        /// </summary>
        public int Id { get; set; }
    }

    public class Identity_Name
    {
        public string Name { get; set; } = string.Empty;
    }

    public class Identity_Password
    {
        public string Password { get; set; } = string.Empty;
    }

    /// <summary>
    /// Pair used for linking a role and a permission; both must be positive.
    /// </summary>
    public class Identity_RoleId_PermissionId
    {
        /// <summary>
        /// Neither id has an initializer, so any id not supplied stays 0.
        /// </summary>
        public int RoleId { get; set; }
        public int PermissionId { get; set; }
    }

    public class Identity_UserId_RoleId
    {
        public int UserId { get; set; }
        public int RoleId { get; set; }
    }

    public class Identity_Id_Name_Email
    {
        public int Id { get; set; }
        public string Name { get; set; } = string.Empty;
        public string Email { get; set; } = string.Empty;
    }

    public class Identity_Name_Email_Password
    {
        public string Name { get; set; } = string.Empty;
        public string Email { get; set; } = string.Empty;
        public string Password { get; set; } = string.Empty;
    }

    public class Identity_Name_Email_Password_ConfirmPassword
    {
        public string Name { get; set; } = string.Empty;
        public string Email { get; set; } = string.Empty;
        public string Password { get; set; } = string.Empty;
        /// <summary>
        /// Password and ConfirmPassword are stored as separate strings; nothing in this class
        /// compares them or requires them to match.
        /// </summary>
        public string ConfirmPassword { get; set; } = string.Empty;
    }

    public class Identity_Email_Password
    {
        public string Email { get; set; } = string.Empty;
        public string Password { get; set; } = string.Empty;
    }

    public class Identity_AccessToken_RefreshToken
    {
        /// <summary>
        /// The two tokens are independent strings; nothing in this class links the refresh token to
        /// the access token.
        /// </summary>
        public string AccessToken { get; set; } = string.Empty;
        public string RefreshToken { get; set; } = string.Empty;
    }

    public class Identity_Token_Password_ConfirmPassword
    {
        public string Token { get; set; } = string.Empty;
        public string Password { get; set; } = string.Empty;
        public string ConfirmPassword { get; set; } = string.Empty;
    }

    public class Identity_OldPassword_NewPassword
    {
        public string OldPassword { get; set; } = string.Empty;
        public string NewPassword { get; set; } = string.Empty;
        /// <summary>
        /// This third field sits alongside the two fields in the class name and also starts empty.
        /// </summary>
        public string ConfirmNewPassword { get; set; } = string.Empty;
    }

    public class Identity_Name_Description
    {
        public string Name { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
    }

    public class Identity_Id_Name_Description
    {
        public int Id { get; set; }
        public string Name { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
    }

    /// <summary>
    /// A role with the ids of the permissions it holds.
    /// </summary>
    public class Identity_Id_Name_Description_Permissions
    {
        public int Id { get; set; }
        public string Name { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
        /// <summary>
        /// Starts as an empty list rather than null, so ids can be added or the list enumerated
        /// straight away; an empty list means no permission ids are listed.
        /// </summary>
        public List<int> Permissions { get; set; } = new List<int>();
    }

    public class Identity_Id_Name_Email_CreatedAt
    {
        public int Id { get; set; }
        public string Name { get; set; } = string.Empty;
        public string Email { get; set; } = string.Empty;
        /// <summary>
        /// Nullable here, so null can mark a missing creation time. In the Roles variant below,
        /// CreatedAt is non-nullable and falls back to default(DateTimeOffset) instead of null.
        /// </summary>
        public DateTimeOffset? CreatedAt { get; set; }
    }

    /// <summary>
    /// A user with the ids of the roles they hold.
    /// </summary>
    public class Identity_Id_Name_Email_CreatedAt_Roles
    {
        public int Id { get; set; }
        public string Name { get; set; } = string.Empty;
        public string Email { get; set; } = string.Empty;
        public DateTimeOffset CreatedAt { get; set; }
        /// <summary>
        /// Role ids are held as plain ints. The list is initialised empty, so a user built without
        /// roles enumerates as an empty list rather than throwing on null.
        /// </summary>
        public List<int> Roles { get; set; } = new List<int>();
    }

    /// <summary>
    /// One endpoint of the API as a permission; Method is the interface method's name, which is
    /// also its scope name.
    /// </summary>
    public class Identity_Description_Service_Method_HttpMethod_Path_IsPublic_IsDefault_IsActive
    {
        public string Description { get; set; } = string.Empty;
        public string Service { get; set; } = string.Empty;
        public string Method { get; set; } = string.Empty;
        public string HttpMethod { get; set; } = string.Empty;
        public string Path { get; set; } = string.Empty;
        /// <summary>
        /// The three flags have no initializers, so an object built without setting them is not
        /// public, not default and not active.
        /// </summary>
        public bool IsPublic { get; set; }
        public bool IsDefault { get; set; }
        public bool IsActive { get; set; }
    }

    /// <summary>
    /// Inherits all eight descriptive properties and adds only the numeric Id, which starts at 0.
    /// Because of the inheritance, an instance can be passed anywhere the base type is expected.
    /// </summary>
    public class Identity_Id_Description_Service_Method_HttpMethod_Path_IsPublic_IsDefault_IsActive : Identity_Description_Service_Method_HttpMethod_Path_IsPublic_IsDefault_IsActive
    {
        public int Id { get; set; }
    }
}
