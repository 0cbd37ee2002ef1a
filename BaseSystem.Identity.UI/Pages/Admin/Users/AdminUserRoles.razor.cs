/*
 * Lets an admin turn roles on and off for one user by clicking role chips. After the first render
 * it loads every role through StateWrapper.FetchData. Each chip click checks the matching scope,
 * then calls the add or remove endpoint. Only on a successful response does it change User.Roles
 * locally, and GetChipColor reads that list to show which roles the user holds.
 */
using BaseSystem.Core;
using BaseSystem.Identity.UI.Resources;
using BaseSystem.Identity.UI.Services;
using BaseSystem.UI.Shared.Attributes;
using BaseSystem.UI.Shared.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using MudBlazor;

namespace BaseSystem.Identity.UI.Pages.Admin.Users
{
    [RequiredScopes("Identity_Role_GetAll")]
    public partial class AdminUserRoles
    {
        [Inject]
        private ApiService BackendService { get; set; } = null!;

        [Inject]
        private IScopeBasedAuthorizationService ScopeBasedAuthorizationService { get; set; } = null!;

        [Parameter]
        public Identity_Id_Name_Email_CreatedAt_Roles? User { get; set; }

        /// <summary>
        /// Starts as null!, so it must be populated before the first FetchData call, which is why
        /// loading waits until after the first render.
        /// </summary>
        private StateWrapper StateWrapper = null!;

        IEnumerable<Identity_Id_Name_Description_Permissions> Roles = [];
        int[] Selected = Array.Empty<int>();
    
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // Only on the first render, so the role list is fetched once per component instance
            // rather than after every re-render.
            if (firstRender)
            {
                // get all roles
                await StateWrapper.FetchData(async () =>
                {
                    return await BackendService.Identity_Role_GetAll();
                }, async (resp) =>
                {
                    // A null or unsuccessful response leaves Roles at its previous value, which is
                    // empty on the first load.
                    if (resp?.Success ?? false)
                    {
                        Roles = resp.Data!;
                    }
                }, "Nem sikerült lekérdezni a szerepköröket", false);
            }
        }

        private async Task OnChipClick(Identity_Id_Name_Description_Permissions role)
        {
            // With no user bound there is nothing to change, so the click is ignored.
            if (User == null) return;

            // Current membership picks the direction: if the user holds roles {1, 3}, clicking
            // role 3 removes it and clicking role 2 adds it.
            if (User.Roles.Contains(role.Id))
            {
                // remove role
                if (await ScopeBasedAuthorizationService.HasScope("Identity_User_RemoveRole"))
                {
                    await StateWrapper.FetchData(async () =>
                    {
                        return await BackendService.Identity_User_RemoveRole(new Identity_UserId_RoleId
                        {
                            RoleId = role.Id,
                            UserId = User.Id
                        });
                    }, async (resp) =>
                    {
                        if (resp?.Success ?? false)
                        {
                            // The local list changes only after the server confirms, so the chip
                            // color never shows a change that failed.
                            User.Roles.Remove(role.Id);
                        }
                    }, "Nem sikerült eltávolítani a szerepkört", false);
                }
            }
            else
            {
                // add role
                if (await ScopeBasedAuthorizationService.HasScope("Identity_User_AddRole"))
                {
                    await StateWrapper.FetchData(async () =>
                    {
                        return await BackendService.Identity_User_AddRole(new Identity_UserId_RoleId
                        {
                            RoleId = role.Id,
                            UserId = User.Id
                        });
                    }, async (resp) =>
                    {
                        if (resp?.Success ?? false)
                        {
                            User.Roles.Add(role.Id);
                        }
                    }, "Nem sikerült hozzárendelni a szerepkört", false);
                }
            }
        }

        /// <summary>
        /// A held role gets Success, any other role gets Error, and every chip gets Error while no
        /// user is bound.
        /// </summary>
        private Color GetChipColor(Identity_Id_Name_Description_Permissions role)
        {
            // color based on role
            if (User == null) return Color.Error;

            return User.Roles.Contains(role.Id) ? Color.Success : Color.Error;
        }
    }
}
