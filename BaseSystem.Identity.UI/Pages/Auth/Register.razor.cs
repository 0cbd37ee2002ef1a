/*
 * Registers a new account from a form page: the bound form is validated first, then the model goes
 * to the backend through the state wrapper, along with a failure message. A successful response
 * shows a message box about email confirmation and then moves to the confirmation page.
 */
using BaseSystem.Core;
using BaseSystem.Identity.UI.Resources;
using BaseSystem.UI.Shared.Components;
using BaseSystem.UI.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using MudBlazor;

namespace BaseSystem.Identity.UI.Pages.Auth;

[Route("/auth/register")]
public partial class Register
{
    Identity_Name_Email_Password_ConfirmPassword Model = new();
    GenericValidator<Identity_Name_Email_Password_ConfirmPassword, Identity_Name_Email_Password_ConfirmPassword_Validator> validator = new();
    /// <summary>
    /// Dereferenced with the null-forgiving operator in OnSubmit, so it has to be assigned before a
    /// submit.
    /// </summary>
    StateWrapper? StateWrapper;
    MudForm form = null!;


    [Inject]
    NavigationManager NavigationManager { get; set; } = null!;

    [Inject]
    IDialogService DialogService { get; set; } = null!;

    [Inject]
    ApiService BackendService { get; set; } = null!;

    [Inject]
    IStringLocalizer<GlobalResources> Localizer { get; set; } = null!;

    async Task OnSubmit()
    {
        await form.Validate();

        // An invalid form never reaches the backend call.
        if (form.IsValid)
        {
            await StateWrapper!.FetchData(async () =>
            {
                return await BackendService.Identity_Auth_Register(Model);
            },
            async resp =>
            {
                // A null response or one with Success false does nothing here, so the user stays
                // on the page.
                if (resp?.Success ?? false)
                {
                    await DialogService.ShowMessageBox("Regisztráció megerősítése", "Köszönjük, hogy regisztráltál! Kérjük, erősítsd meg az e-mail címedet a küldött levélben lévő linkre kattintva. Ellenőrizd a spam mappádat is, ha nem látod a levelet a bejövő üzenetek között!", "Rendben");

                    // Runs only after the awaited message box is closed.
                    NavigationManager.NavigateTo("/auth/confirm-email");
                }
            },
            "A regisztráció nem sikerült.");
        }
    }
}
