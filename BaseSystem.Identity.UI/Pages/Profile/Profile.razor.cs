/*
 * Shows the signed-in user's profile page: an initial-letter avatar, the editable name, the email
 * address, the registration time, and buttons for changing the password and deleting the profile.
 * The fields name, email and createdAt start as placeholders. They are replaced after the first
 * render, when OnAfterRenderAsync has the captured StateWrapper load the user through
 * Identity_User_GetMy. A name change reported by ProfilUserName refreshes the authentication
 * state. The two buttons open ProfilPasswordChangeDialog and ProfilDeleteDialog through
 * IDialogService without waiting for a result.
 */
using BaseSystem.Core;
using BaseSystem.Identity.UI.Authentication;
using BaseSystem.UI.Shared.Attributes;
using BaseSystem.UI.Shared.Components;
using BaseSystem.UI.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace BaseSystem.Identity.UI.Pages.Profile
{
    [RequiredScopes(new string[] { "Identity_User_GetMy" })]
    [Route("/profile")]
    public class Profile : ComponentBase
    {
        // Assigned by the reference capture in BuildRenderTree, so it exists only after the first
        // render; this is why loading happens in OnAfterRenderAsync rather than during
        // initialization.
        StateWrapper StateWrapper;

        [Inject] IDialogService DialogService { get; set; }
        [Inject] AuthenticationStateProvider AuthenticationStateProvider { get; set; }
        [Inject] ApiService BackendService { get; set; }


        // Placeholder values shown until loading succeeds: the empty name makes the avatar show ?,
        // and createdAt stays at DateTimeOffset.MinValue.
        Identity_Name name = new();
        string email = string.Empty;
        DateTimeOffset createdAt = DateTimeOffset.MinValue;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(titleBuilder =>
            {
                titleBuilder.AddContent(2, "Profil");
            }));
            builder.CloseComponent();

            builder.OpenComponent<StateWrapper>(4);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(pageBuilder =>
            {
                pageBuilder.OpenElement(6, "div");
                pageBuilder.AddAttribute(7, "class", "h-full");
                pageBuilder.OpenElement(8, "div");
                pageBuilder.AddAttribute(9, "class", "flex");

                pageBuilder.OpenElement(10, "div");
                pageBuilder.AddAttribute(11, "class", "bg-[#ff1f69] rounded-full text-white mr-2 shadow flex justify-center items-center w-32 h-32");
                pageBuilder.OpenElement(12, "h1");
                pageBuilder.AddAttribute(13, "id", "ProfileAvatar");
                pageBuilder.AddAttribute(14, "class", "text-8xl font-normal");
                pageBuilder.AddContent(15, GetFirstLetterOfName(name.Name));
                pageBuilder.CloseElement();
                pageBuilder.CloseElement();

                pageBuilder.OpenElement(17, "div");
                pageBuilder.AddAttribute(18, "class", "flex flex-col");

                // The child receives this name object as its model. After a successful load, name
                // is a new Identity_Name instance, so the child gets a fresh reference rather than
                // a mutated one.
                pageBuilder.OpenComponent<ProfilUserName>(19);
                pageBuilder.AddAttribute(20, "Model", name);
                // Changed is routed to OnUpdated, which ignores the new name string and only
                // refreshes the authentication state.
                pageBuilder.AddAttribute(21, "Changed", EventCallback.Factory.Create<string>(this, OnUpdated));
                pageBuilder.CloseComponent();

                pageBuilder.OpenComponent<MudText>(23);
                pageBuilder.AddAttribute(24, "Typo", Typo.body1);
                pageBuilder.AddAttribute(25, "Class", "px-4");
                pageBuilder.AddAttribute(26, "ChildContent", (RenderFragment)(emailBuilder =>
                {
                    emailBuilder.AddMarkupContent(27, "Email cím: ");
                    emailBuilder.OpenElement(28, "strong");
                    emailBuilder.AddContent(29, email);
                    emailBuilder.CloseElement();
                }));
                pageBuilder.CloseComponent();

                pageBuilder.OpenComponent<MudText>(31);
                pageBuilder.AddAttribute(32, "Typo", Typo.body1);
                pageBuilder.AddAttribute(33, "Class", "px-4");
                pageBuilder.AddAttribute(34, "ChildContent", (RenderFragment)(createdBuilder =>
                {
                    createdBuilder.AddMarkupContent(35, "Regisztráció: ");
                    createdBuilder.OpenElement(36, "strong");
                    // Custom format with dots between year, month and day and a 24-hour clock;
                    // before loading succeeds, it prints the MinValue placeholder.
                    createdBuilder.AddContent(37, createdAt.ToString("yyyy.MM.dd HH:mm"));
                    createdBuilder.CloseElement();
                }));
                pageBuilder.CloseComponent();

                pageBuilder.OpenElement(39, "div");
                pageBuilder.AddAttribute(40, "class", "m-2 flex space-x-4");

                // Each action button sits in its own ScopeAuthorizeView. The delete button's scope
                // string is the same one placed on ProfilDeleteDialog's RequiredScopes attribute.
                pageBuilder.OpenComponent<ScopeAuthorizeView>(41);
                pageBuilder.AddAttribute(42, "RequiredScopes", new string[] { "Identity_User_ChangeMyPassword" });
                pageBuilder.AddAttribute(43, "ChildContent", (RenderFragment)(passwordBuilder =>
                {
                    passwordBuilder.OpenComponent<MudButton>(44);
                    passwordBuilder.AddAttribute(45, "id", "PasswordChange");
                    passwordBuilder.AddAttribute(46, "Variant", Variant.Filled);
                    passwordBuilder.AddAttribute(47, "Size", Size.Small);
                    passwordBuilder.AddAttribute(48, "Color", Color.Primary);
                    passwordBuilder.AddAttribute(49, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenPasswordChangeDialog));
                    passwordBuilder.AddAttribute(50, "ChildContent", (RenderFragment)(passwordTextBuilder =>
                    {
                        passwordTextBuilder.AddMarkupContent(51, "Jelszó megváltoztatása");
                    }));
                    passwordBuilder.CloseComponent();
                }));
                pageBuilder.CloseComponent();

                pageBuilder.OpenComponent<ScopeAuthorizeView>(53);
                pageBuilder.AddAttribute(54, "RequiredScopes", new string[] { "Identity_User_DeleteMy" });
                pageBuilder.AddAttribute(55, "ChildContent", (RenderFragment)(deleteBuilder =>
                {
                    deleteBuilder.OpenComponent<MudButton>(56);
                    deleteBuilder.AddAttribute(57, "id", "ProfileDelete");
                    deleteBuilder.AddAttribute(58, "Variant", Variant.Filled);
                    deleteBuilder.AddAttribute(59, "Size", Size.Small);
                    deleteBuilder.AddAttribute(60, "Color", Color.Error);
                    deleteBuilder.AddAttribute(61, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenProfilDeleteDialog));
                    deleteBuilder.AddAttribute(62, "ChildContent", (RenderFragment)(deleteTextBuilder =>
                    {
                        deleteTextBuilder.AddMarkupContent(63, "Profil törlés");
                    }));
                    deleteBuilder.CloseComponent();
                }));
                pageBuilder.CloseComponent();

                // These four closes match, in order, the button row, the flex-col column, the flex
                // row and the outer h-full div opened in this fragment.
                pageBuilder.CloseElement();
                pageBuilder.CloseElement();
                pageBuilder.CloseElement();
                pageBuilder.CloseElement();
            }));
            builder.AddComponentReferenceCapture(64, value => StateWrapper = (StateWrapper)value);
            builder.CloseComponent();
        }

        // Loads only once, after the first render, when StateWrapper has been captured. A null
        // response or a Success other than true leaves the placeholders in place. On success, name
        // becomes a new Identity_Name holding the returned name, and CreatedAt is cast to
        // DateTimeOffset. The handler returns a completed task because it awaits nothing.
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                await StateWrapper.FetchData(async () =>
                {
                    return await BackendService.Identity_User_GetMy();
                },
                (Response<Identity_Id_Name_Email_CreatedAt> resp) =>
                {
                    if (resp?.Success == true)
                    {
                        name = new() { Name = resp.Data.Name };
                        email = resp.Data.Email;
                        createdAt = (DateTimeOffset)resp.Data.CreatedAt;
                    }
                    return Task.CompletedTask;
                },
                "Nem sikerült lekérdezni a felhasználói adatokat!",
                false);
            }
        }

        // Returns ? for null or empty input; otherwise returns the first character upper-cased
        // using the current culture, so "xyz" gives "X".
        string GetFirstLetterOfName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return "?";
            }
            return name[0].ToString().ToUpper();
        }

        // The injected provider is cast to CustomAuthenticationStateProvider, so that type must be
        // the registered AuthenticationStateProvider, or the cast throws InvalidCastException.
        async Task OnUpdated(string newName)
        {
            await ((CustomAuthenticationStateProvider)AuthenticationStateProvider).Refresh();
        }

        private void OpenPasswordChangeDialog()
        {
            // CloseOnEscapeKey lets Escape dismiss the dialog; Show is not awaited for a result,
            // so the page does nothing once the dialog closes.
            var options = new DialogOptions() { CloseOnEscapeKey = true };

            DialogService.Show<ProfilPasswordChangeDialog>("Jelszó megváltoztatása", options);
        }

        private void OpenProfilDeleteDialog()
        {
            // The delete dialog handles its own outcome by closing itself and logging out on
            // success; this method does not wait for or inspect the result.
            var options = new DialogOptions() { CloseOnEscapeKey = true };

            DialogService.Show<ProfilDeleteDialog>("Profil törlése", options);
        }
    }
}
