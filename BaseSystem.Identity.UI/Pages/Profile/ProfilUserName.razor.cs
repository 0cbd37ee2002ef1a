/*
 * Shows the user's name with an inline edit mode. StartEditing opens the edit, and OnSubmit
 * validates Model and sends it to the update call. On success OnSubmit closes edit mode and raises
 * Changed with the name the server returned. CancelEdit instead puts back the name saved in
 * originalUserName. OnParametersSet refreshes that saved name only while no edit is open, so a
 * parent re-render during an edit does not move the point a cancel returns to.
 */
using BaseSystem.Core;
using BaseSystem.UI.Shared.Attributes;
using BaseSystem.UI.Shared.Components;
using BaseSystem.UI.Shared.Helpers;
using Key = BaseSystem.UI.Shared.Helpers.Key;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace BaseSystem.Identity.UI.Pages.Profile
{
    [RequiredScopes(new[] { "Identity_User_UpdateMy" })]
    public partial class ProfilUserName : ComponentBase
    {
        private StateWrapper StateWrapper = default!;
        private MudForm form = default!;

        private bool IsEditing { get; set; }

        [Inject] private ApiService BackendService { get; set; } = default!;


        [Parameter] public Identity_Name Model { get; set; } = new Identity_Name { Name="anonymus" };
        [Parameter] public EventCallback<string> Changed { get; set; }

        private string originalUserName = string.Empty;

        // Runs again whenever the parent re-renders with parameters; the baseline for cancel
        // follows Model.Name only while no edit is open.
        protected override void OnParametersSet()
        {
            if (!IsEditing)
                originalUserName = Model.Name;
        }

        // No snapshot is taken here; the cancel baseline is whatever OnParametersSet stored last.
        private void StartEditing()
        {
            IsEditing = true;
        }

        private async Task OnSubmit()
        {
            await form.Validate();

            if (form.IsValid)
            {
                await StateWrapper.FetchData(async () =>
                {
                    return await BackendService.Identity_User_UpdateMy(Model);
                }, async (resp) =>
                {
                    if (resp?.Success ?? false)
                    {
                        IsEditing = false;
                        await Changed.InvokeAsync(resp.Data.Name);
                    }
                }, "Nem sikerült frissíteni a felhasználói adatokat!", showSuccessSnackbar: true);
            }
        }


        private GenericValidator<Identity_Name, Identity_Name_Validator> validator = new GenericValidator<Identity_Name, Identity_Name_Validator>();

        private void CancelEdit()
        {
            // For example, if Model.Name was "anna" and is edited to "bela", cancelling sets it
            // back to "anna" in the Model object itself.
            Model.Name = originalUserName;
            IsEditing = false;
        }
    }
}
