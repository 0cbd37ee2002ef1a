using System.Collections.Generic;
using System.Threading.Tasks;

namespace BaseSystem.Core
{
    /// <summary>
    /// Every endpoint of the API, one controller interface each.
    /// </summary>
    public interface IApiService : IAuthController, IPermissionController, IRoleController, IUserController
    {
    }

    /// <summary>
    /// Authentikációs műveletek
    /// </summary>
    public interface IAuthController
    {
        /// <summary>
        /// Fiók létrehozása
        /// </summary>
        [EndpointInfo("Regisztráció", "POST", "identity/auth/register", true, false, true)]
        Task<Response<Identity_Id_Name_Email>> Identity_Auth_Register(Identity_Name_Email_Password_ConfirmPassword request);

        /// <summary>
        /// Bejelentkezés
        /// </summary>
        [EndpointInfo("Bejelentkezés", "POST", "identity/auth/login", true, false, true)]
        Task<Response<Identity_AccessToken_RefreshToken>> Identity_Auth_Login(Identity_Email_Password request);

        /// <summary>
        /// Token frissítése
        /// </summary>
        [EndpointInfo("Token frissítés", "POST", "identity/auth/refresh-token", true, false, true)]
        Task<Response<Identity_AccessToken_RefreshToken>> Identity_Auth_RefreshToken(Identity_Token request);

        /// <summary>
        /// Kijelentkezés
        /// </summary>
        [EndpointInfo("Kijelentkezés", "POST", "identity/auth/logout", true, false, true)]
        Task<Response> Identity_Auth_Logout(Identity_Token request);

        /// <summary>
        /// Email megerősítése
        /// </summary>
        [EndpointInfo("Email megerősítés", "POST", "identity/auth/confirm-email", true, false, true)]
        Task<Response> Identity_Auth_ConfirmEmail(Identity_Token request);

        /// <summary>
        /// Email megerősítő token újraküldése
        /// </summary>
        [EndpointInfo("Email megerősítés újraküldése", "POST", "identity/auth/resend-confirm-email", true, false, true)]
        Task<Response> Identity_Auth_ResendConfirmEmail(Identity_Email request);

        /// <summary>
        /// Jelszó visszaállítás kérése
        /// </summary>
        [EndpointInfo("Jelszó visszaállítás kérése", "POST", "identity/auth/request-reset-password", true, false, true)]
        Task<Response> Identity_Auth_RequestResetPassword(Identity_Email request);

        /// <summary>
        /// Jelszó visszaállítása
        /// </summary>
        [EndpointInfo("Jelszó visszaállítás", "POST", "identity/auth/reset-password", true, false, true)]
        Task<Response> Identity_Auth_ResetPassword(Identity_Token_Password_ConfirmPassword request);

        /// <summary>
        /// Nyilvános kulcs lekérdezése
        /// </summary>
        [EndpointInfo("Nyilvános kulcs lekérdezése", "GET", "identity/auth/public-key", false, false, false)]
        Task<Response<string>> Identity_Auth_GetPublicKey();
    }

    /// <summary>
    /// Jogosultság lekérdezési műveletek
    /// </summary>
    public interface IPermissionController
    {
        /// <summary>
        /// Jogosultságok lekérdezése
        /// </summary>
        [EndpointInfo("Engedélyek lekérdezése", "GET", "identity/permission", false, false, true)]
        Task<Response<IEnumerable<Identity_Id_Description_Service_Method_HttpMethod_Path_IsPublic_IsDefault_IsActive>>> Identity_Permission_GetAll();
    }

    /// <summary>
    /// Szerepkör kezelési műveletek
    /// </summary>
    public interface IRoleController
    {
        /// <summary>
        /// Szerepkörök létrehozása
        /// </summary>
        [EndpointInfo("Szerepkör létrehozása", "POST", "identity/role", false, false, true)]
        Task<Response<Identity_Id_Name_Description_Permissions>> Identity_Role_Create(Identity_Name_Description request);

        /// <summary>
        /// Szerepkörök lekérdezése
        /// </summary>
        [EndpointInfo("Szerepkörök lekérdezése", "GET", "identity/role", false, false, true)]
        Task<Response<IEnumerable<Identity_Id_Name_Description_Permissions>>> Identity_Role_GetAll();

        /// <summary>
        /// Szerepkörök frissítése
        /// </summary>
        [EndpointInfo("Szerepkör frissítése", "PUT", "identity/role", false, false, true)]
        Task<Response<Identity_Id_Name_Description_Permissions>> Identity_Role_Update(Identity_Id_Name_Description request);

        /// <summary>
        /// Szerepkörök törlése
        /// </summary>
        [EndpointInfo("Szerepkör törlése", "DELETE", "identity/role", false, false, true)]
        Task<Response> Identity_Role_Delete(Identity_Id request);

        /// <summary>
        /// Jogosultság hozzáadása szerepkörhöz
        /// </summary>
        [EndpointInfo("Jogosultság hozzáadása szerepkörhöz", "POST", "identity/role/add-permission", false, false, true)]
        Task<Response> Identity_Role_AddPermission(Identity_RoleId_PermissionId request);

        /// <summary>
        /// Jogosultság eltávolítása szerepkörtől
        /// </summary>
        [EndpointInfo("Jogosultságok eltávolítása szerepkörtől", "POST", "identity/role/remove-permission", false, false, true)]
        Task<Response> Identity_Role_RemovePermission(Identity_RoleId_PermissionId request);
    }

    /// <summary>
    /// Felhasználó kezelési műveletek
    /// </summary>
    public interface IUserController
    {
        /// <summary>
        /// Szerepkör hozzáadása felhasználóhoz
        /// </summary>
        [EndpointInfo("Szerepkör hozzárendelése felhasználóhoz", "POST", "identity/user/add-role", false, false, true)]
        Task<Response> Identity_User_AddRole(Identity_UserId_RoleId request);

        /// <summary>
        /// Szerepkör eltávolítása felhasználótól
        /// </summary>
        [EndpointInfo("Szerepkör eltávolítása felhasználótól", "POST", "identity/user/remove-role", false, false, true)]
        Task<Response> Identity_User_RemoveRole(Identity_UserId_RoleId request);

        /// <summary>
        /// Felhasználók lekérdezése
        /// </summary>
        [EndpointInfo("Felhasználók lekérdezése", "GET", "identity/user", false, false, true)]
        Task<Response<IEnumerable<Identity_Id_Name_Email_CreatedAt_Roles>>> Identity_User_GetAll();

        /// <summary>
        /// Saját profil lekérdezése bejelentkezés után
        /// </summary>
        [EndpointInfo("Saját profil lekérdezése", "GET", "identity/user/my", false, true, true)]
        Task<Response<Identity_Id_Name_Email_CreatedAt>> Identity_User_GetMy();

        /// <summary>
        /// Saját profil frissítése bejelentkezés után
        /// </summary>
        [EndpointInfo("Saját profil frissítése", "PUT", "identity/user/my", false, true, true)]
        Task<Response<Identity_Id_Name_Email_CreatedAt>> Identity_User_UpdateMy(Identity_Name request);

        /// <summary>
        /// Saját profil törlése bejelentkezés után
        /// </summary>
        [EndpointInfo("Saját profil törlése", "DELETE", "identity/user/my", false, true, true)]
        Task<Response> Identity_User_DeleteMy(Identity_Password request);

        /// <summary>
        /// Saját jelszó módosítása bejelentkezés után
        /// </summary>
        [EndpointInfo("Saját jelszó módosítása", "PUT", "identity/user/my/change-password", false, true, true)]
        Task<Response> Identity_User_ChangeMyPassword(Identity_OldPassword_NewPassword request);
    }
}
