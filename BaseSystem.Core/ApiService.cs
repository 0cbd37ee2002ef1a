/*
 * Wraps each endpoint of the API as one async method that hands an HTTP verb, a path relative to
 * the base address, and an optional request body to the inherited SendRequestAsync. The generic
 * overload is used where the endpoint returns data and yields a Response<T>; the non-generic one
 * yields a plain Response with no payload. The HttpClient given to the constructor goes straight
 * to the base class, so base address, headers and lifetime are set up by whoever builds it. Every
 * verb and path here matches the EndpointInfo attribute on the same interface method, so changing
 * one means changing the other.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BaseSystem.Core
{
    /// <summary>
    /// ApiService class for making API calls with the HttpClient
    /// </summary>
    public class ApiService : BaseApiService, IApiService, IAuthController, IRoleController, IUserController, IPermissionController
    {
        /// <summary>
        /// A client class of BaseApiService
        /// </summary>
        public ApiService(System.Net.Http.HttpClient httpClient) : base(httpClient) { }

        /// <summary>
        /// Fiók létrehozása
        /// </summary>
        public async Task<Response<Identity_Id_Name_Email>> Identity_Auth_Register(Identity_Name_Email_Password_ConfirmPassword request)
        {
            // Returns the new account's id, name and email; the password and its confirmation
            // travel only in the request body.
            return await SendRequestAsync<Identity_Id_Name_Email>("POST", "identity/auth/register", request);
        }

        /// <summary>
        /// Email megerősítő token újraküldése
        /// </summary>
        public async Task<Response> Identity_Auth_ResendConfirmEmail(Identity_Email request)
        {
            // The non-generic overload is used because the endpoint returns no data; success or
            // failure is carried by the Response alone.
            return await SendRequestAsync("POST", "identity/auth/resend-confirm-email", request);
        }

        /// <summary>
        /// Email megerősítése
        /// </summary>
        public async Task<Response> Identity_Auth_ConfirmEmail(Identity_Token request)
        {
            // Takes the same Identity_Token shape as RefreshToken and Logout, so the path alone
            // decides what the token means.
            return await SendRequestAsync("POST", "identity/auth/confirm-email", request);
        }

        /// <summary>
        /// Bejelentkezés
        /// </summary>
        public async Task<Response<Identity_AccessToken_RefreshToken>> Identity_Auth_Login(Identity_Email_Password request)
        {
            // Login and RefreshToken share one result type, so callers can store the token pair
            // the same way after either call.
            return await SendRequestAsync<Identity_AccessToken_RefreshToken>("POST", "identity/auth/login", request);
        }

        /// <summary>
        /// Token frissítése
        /// </summary>
        public async Task<Response<Identity_AccessToken_RefreshToken>> Identity_Auth_RefreshToken(Identity_Token request)
        {
            // The current refresh token goes in the body, and a new access and refresh token pair
            // comes back in the Response payload.
            return await SendRequestAsync<Identity_AccessToken_RefreshToken>("POST", "identity/auth/refresh-token", request);
        }

        /// <summary>
        /// Jelszó visszaállítás kérése
        /// </summary>
        public async Task<Response> Identity_Auth_RequestResetPassword(Identity_Email request)
        {
            return await SendRequestAsync("POST", "identity/auth/request-reset-password", request);
        }

        /// <summary>
        /// Jelszó visszaállítása
        /// </summary>
        public async Task<Response> Identity_Auth_ResetPassword(Identity_Token_Password_ConfirmPassword request)
        {
            return await SendRequestAsync("POST", "identity/auth/reset-password", request);
        }

        /// <summary>
        /// Kijelentkezés
        /// </summary>
        public async Task<Response> Identity_Auth_Logout(Identity_Token request)
        {
            // Logout is a POST with the token in the body rather than a DELETE.
            return await SendRequestAsync("POST", "identity/auth/logout", request);
        }

        /// <summary>
        /// Nyilvános kulcs lekérdezése
        /// </summary>
        public async Task<Response<string>> Identity_Auth_GetPublicKey()
        {
            // A GET sends no body, so null is passed; the key comes back as a plain string
            // payload.
            return await SendRequestAsync<string>("GET", "identity/auth/public-key", null);
        }

        /// <summary>
        /// Felhasználók lekérdezése
        /// </summary>
        public async Task<Response<IEnumerable<Identity_Id_Name_Email_CreatedAt_Roles>>> Identity_User_GetAll()
        {
            // Returns every user together with their roles, unlike GetMy, which has no Roles
            // field.
            return await SendRequestAsync<IEnumerable<Identity_Id_Name_Email_CreatedAt_Roles>>("GET", "identity/user", null);
        }

        /// <summary>
        /// Szerepkör hozzáadása felhasználóhoz
        /// </summary>
        public async Task<Response> Identity_User_AddRole(Identity_UserId_RoleId request)
        {
            // AddRole and RemoveRole both use POST and differ only by path, each with a user id
            // and role id pair in the body.
            return await SendRequestAsync("POST", "identity/user/add-role", request);
        }

        /// <summary>
        /// Szerepkör eltávolítása felhasználótól
        /// </summary>
        public async Task<Response> Identity_User_RemoveRole(Identity_UserId_RoleId request)
        {
            return await SendRequestAsync("POST", "identity/user/remove-role", request);
        }

        /// <summary>
        /// Saját profil lekérdezése bejelentkezés után
        /// </summary>
        public async Task<Response<Identity_Id_Name_Email_CreatedAt>> Identity_User_GetMy()
        {
            // GetMy, UpdateMy and DeleteMy share the path identity/user/my and differ only by HTTP
            // verb, so the verb string must stay exact.
            return await SendRequestAsync<Identity_Id_Name_Email_CreatedAt>("GET", "identity/user/my", null);
        }

        /// <summary>
        /// Saját profil frissítése bejelentkezés után
        /// </summary>
        public async Task<Response<Identity_Id_Name_Email_CreatedAt>> Identity_User_UpdateMy(Identity_Name request)
        {
            // Only a name is sent, and the updated profile is returned in the same shape GetMy
            // yields.
            return await SendRequestAsync<Identity_Id_Name_Email_CreatedAt>("PUT", "identity/user/my", request);
        }

        /// <summary>
        /// Saját jelszó módosítása bejelentkezés után
        /// </summary>
        public async Task<Response> Identity_User_ChangeMyPassword(Identity_OldPassword_NewPassword request)
        {
            // Old and new password both go in the body of a PUT to a sub-path of the profile
            // route.
            return await SendRequestAsync("PUT", "identity/user/my/change-password", request);
        }

        /// <summary>
        /// Saját profil törlése bejelentkezés után
        /// </summary>
        public async Task<Response> Identity_User_DeleteMy(Identity_Password request)
        {
            // The password is sent as a DELETE request body instead of in the path or query.
            return await SendRequestAsync("DELETE", "identity/user/my", request);
        }

        /// <summary>
        /// Szerepkörök lekérdezése
        /// </summary>
        public async Task<Response<IEnumerable<Identity_Id_Name_Description_Permissions>>> Identity_Role_GetAll()
        {
            // The role endpoints share one path for list, create, update and delete, told apart
            // only by GET, POST, PUT and DELETE.
            return await SendRequestAsync<IEnumerable<Identity_Id_Name_Description_Permissions>>("GET", "identity/role", null);
        }

        /// <summary>
        /// Szerepkörök létrehozása
        /// </summary>
        public async Task<Response<Identity_Id_Name_Description_Permissions>> Identity_Role_Create(Identity_Name_Description request)
        {
            // Create takes no id and Update takes one; both return the saved role with its
            // permissions.
            return await SendRequestAsync<Identity_Id_Name_Description_Permissions>("POST", "identity/role", request);
        }

        /// <summary>
        /// Szerepkörök frissítése
        /// </summary>
        public async Task<Response<Identity_Id_Name_Description_Permissions>> Identity_Role_Update(Identity_Id_Name_Description request)
        {
            return await SendRequestAsync<Identity_Id_Name_Description_Permissions>("PUT", "identity/role", request);
        }

        /// <summary>
        /// Szerepkörök törlése
        /// </summary>
        public async Task<Response> Identity_Role_Delete(Identity_Id request)
        {
            // The role to delete is identified by an Identity_Id in the request body, not appended
            // to the path.
            return await SendRequestAsync("DELETE", "identity/role", request);
        }

        /// <summary>
        /// Jogosultság hozzáadása szerepkörhöz
        /// </summary>
        public async Task<Response> Identity_Role_AddPermission(Identity_RoleId_PermissionId request)
        {
            return await SendRequestAsync("POST", "identity/role/add-permission", request);
        }

        /// <summary>
        /// Jogosultság eltávolítása szerepkörtől
        /// </summary>
        public async Task<Response> Identity_Role_RemovePermission(Identity_RoleId_PermissionId request)
        {
            // Permission removal uses POST on its own sub-path, mirroring AddPermission.
            return await SendRequestAsync("POST", "identity/role/remove-permission", request);
        }

        /// <summary>
        /// Jogosultságok lekérdezése
        /// </summary>
        public async Task<Response<IEnumerable<Identity_Id_Description_Service_Method_HttpMethod_Path_IsPublic_IsDefault_IsActive>>> Identity_Permission_GetAll()
        {
            // Only reading is exposed for permissions; each item carries description, service,
            // method, HTTP verb, path and three flags.
            return await SendRequestAsync<IEnumerable<Identity_Id_Description_Service_Method_HttpMethod_Path_IsPublic_IsDefault_IsActive>>("GET", "identity/permission", null);
        }
    }
}
