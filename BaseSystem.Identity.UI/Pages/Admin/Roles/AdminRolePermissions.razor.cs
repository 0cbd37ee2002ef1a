/*
 * Shows the non-public permissions as chips and lets the user toggle each one on the given role.
 * After the first render, all permissions are fetched once and the public ones are dropped. A
 * click sends a remove request if the role already holds the permission id, and an add request
 * otherwise; each request is gated by its own scope check. Role.Permissions is changed locally
 * only after the backend reports success. GetChipColor reads that same list, so a chip's colour
 * follows confirmed state.
 */
using BaseSystem.Core;
using BaseSystem.Identity.UI.Services;
using BaseSystem.UI.Shared.Attributes;
using BaseSystem.UI.Shared.Components;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace BaseSystem.Identity.UI.Pages.Admin.Roles
{
    [RequiredScopes("Identity_Permission_GetAll")]
    public partial class AdminRolePermissions
    {
        [Inject]
        IScopeBasedAuthorizationService ScopeBasedAuthorizationService { get; set; } = null!;
        [Inject]
        ApiService BackendService { get; set; } = null!;

        StateWrapper StateWrapper = null!;

        List<Identity_Id_Description_Service_Method_HttpMethod_Path_IsPublic_IsDefault_IsActive> Items = [];
        int[] Selected = [];

        [Parameter]
        public Identity_Id_Name_Description_Permissions Role { get; set; } = null!;

        /// <summary>
        /// Loading only when firstRender is true keeps the permission list from being fetched again
        /// on every later re-render.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {


            if (firstRender)
                await StateWrapper.FetchData<IEnumerable<Identity_Id_Description_Service_Method_HttpMethod_Path_IsPublic_IsDefault_IsActive>>(
                    async () => await BackendService.Identity_Permission_GetAll(),
                    async resp =>
                    {
                        // A null or unsuccessful response leaves Items as it was, which is empty
                        // at start, so no chips are shown.
                        if (resp?.Success ?? false)
                            Items = [.. resp.Data.Where(x=>!x.IsPublic)];

                    }, "Nem sikerült lekérdezni az engedélyeket", reportOnError: false);
        }

        private async Task OnChipClick(Identity_Id_Description_Service_Method_HttpMethod_Path_IsPublic_IsDefault_IsActive permission)
        {
            if (Role == null) return;
            // For example, if Role.Permissions holds 5 and chip 5 is clicked, a remove request is
            // sent; clicking chip 7 instead sends an add request. If the matching scope is
            // missing, the click does nothing.
            if (Role.Permissions.Contains(permission.Id))
            {
                
                if (await ScopeBasedAuthorizationService.HasScope("Identity_Role_RemovePermission"))
                    await StateWrapper.FetchData(
                        async () => await BackendService.Identity_Role_RemovePermission(new Identity_RoleId_PermissionId { RoleId = Role.Id, PermissionId = permission.Id }),
                        async resp =>
                        {
                            if (resp?.Success ?? false)
                            {
                                Role.Permissions.Remove(permission.Id);
                            }

                        }, "Nem sikerült eltávolítani az engedélyt", reportOnError: false);
            }
            else
            {
                if (await ScopeBasedAuthorizationService.HasScope("Identity_Role_AddPermission"))
                    await StateWrapper.FetchData(
                        async () => await BackendService.Identity_Role_AddPermission(new Identity_RoleId_PermissionId { RoleId = Role.Id, PermissionId = permission.Id }),
                        async resp =>
                        {
                            if (resp?.Success ?? false)
                            {
                                Role.Permissions.Add(permission.Id);
                            }

                        }, "Nem sikerült hozzárendelni az engedélyt", reportOnError: false);

            }
        }

        /// <summary>
        /// A missing role and a permission id absent from the role both give Error; only an id the
        /// role holds gives Success.
        /// </summary>
        private Color GetChipColor(Identity_Id_Description_Service_Method_HttpMethod_Path_IsPublic_IsDefault_IsActive permission)
        {
            if (Role == null)
                return Color.Error;

            if (!Role.Permissions.Contains(permission.Id))
                return Color.Error;

            return Color.Success;
        }
    }
}
