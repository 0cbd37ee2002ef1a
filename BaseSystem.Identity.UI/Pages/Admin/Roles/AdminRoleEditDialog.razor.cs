/*
 * Edits a role's name and description inside a MudBlazor dialog. OnSubmit validates the bound form
 * and sends Model to the role update call through StateWrapper.FetchData. The dialog closes with
 * Model as its result only when the response reports success. Cancel dismisses the dialog with no
 * result.
 */
using BaseSystem.Core;
using BaseSystem.UI.Shared.Attributes;
using BaseSystem.UI.Shared.Components;
using BaseSystem.UI.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Key = BaseSystem.UI.Shared.Helpers.Key;

namespace BaseSystem.Identity.UI.Pages.Admin.Roles
{
    [RequiredScopes("Identity_Role_Update")]
    public partial class AdminRoleEditDialog
    {
        [Inject]
        private ApiService BackendService { get; set; } = null!;
        private StateWrapper StateWrapper = null!;
        [CascadingParameter]
        private MudDialogInstance MudDialog { get; set; } = null!;
        private void Cancel()
        {
            MudDialog.Cancel();
        }
        private MudForm form = null!;

        [Parameter]
        public Identity_Id_Name_Description Model { get; set; } = null!;

        GenericValidator<Identity_Id_Name_Description, Identity_Id_Name_Description_Validator> validator = new();

        /// <summary>
        /// If validation fails, no request is sent. On a null or unsuccessful response the dialog
        /// stays open, and the message string is handed to FetchData.
        /// </summary>
        private async Task OnSubmit()
        {
            await form.Validate();
            if (form.IsValid)
                await StateWrapper.FetchData<Identity_Id_Name_Description_Permissions>(
                async () => await BackendService.Identity_Role_Update(Model),
                async resp =>
                {
                    if (resp?.Success ?? false)
                        MudDialog.Close(DialogResult.Ok(Model));
                }, "Nem sikerült a szerepkör szerkesztése.");
        }


    }
}
