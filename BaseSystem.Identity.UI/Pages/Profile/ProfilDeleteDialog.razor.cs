/*
 * Renders a confirmation dialog that asks for the user's password before deleting their own
 * profile, with the markup built by hand on a RenderTreeBuilder. Text typed into PasswordField is
 * written back into Model. The form's keydown handler and the red submit button both call
 * OnSubmit. OnSubmit validates through the captured MudForm and then passes the delete request to
 * the captured StateWrapper. Only a successful response closes the dialog with an Ok result and
 * logs the user out on the front end, while Cancel just dismisses it.
 */
using System.Linq.Expressions;
using BaseSystem.Core;
using BaseSystem.UI.Shared.Attributes;
using BaseSystem.UI.Shared.Components;
using BaseSystem.UI.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using BaseSystem.Identity.UI.Services;

namespace BaseSystem.Identity.UI.Pages.Profile
{
    [RequiredScopes(new string[] { "Identity_User_DeleteMy" })]
    public class ProfilDeleteDialog : ComponentBase
    {
        // Assigned by the reference capture at the end of BuildRenderTree, so it stays null until
        // the first render has completed; OnSubmit depends on it being set.
        StateWrapper StateWrapper;

        // Captured from the rendered MudForm; OnSubmit calls Validate on it and then reads
        // IsValid.
        MudForm form;

        // Supplied by the dialog host when this component is opened through IDialogService, as
        // Profile does; both Cancel and the success path dismiss the dialog through it.
        [CascadingParameter] MudDialogInstance MudDialog { get; set; }

        [Inject] AuthenticationService AuthenticationService { get; set; }
        [Inject] ApiService BackendService { get; set; }

        // Holds the password the user types and serves as both the form model and the request body
        // sent to Identity_User_DeleteMy.
        Identity_Password Model { get; set; } = new();
        GenericValidator<Identity_Password, Identity_Password_Validator> validator = new();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The hard-coded sequence numbers must stay unique and in source order so Blazor's
            // diffing can match frames between renders; gaps such as 10 and 33 do no harm.
            builder.OpenComponent<StateWrapper>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(wrapperBuilder =>
            {
                wrapperBuilder.OpenComponent<MudBlazor.MudDialog>(2);
                wrapperBuilder.AddAttribute(3, "DialogContent", (RenderFragment)(contentBuilder =>
                {
                    contentBuilder.OpenComponent<MudGrid>(4);
                    contentBuilder.AddAttribute(5, "ChildContent", (RenderFragment)(gridBuilder =>
                    {
                        gridBuilder.OpenComponent<MudItem>(6);
                        gridBuilder.AddAttribute(7, "xs", 12);
                        gridBuilder.AddAttribute(8, "ChildContent", (RenderFragment)(textItemBuilder =>
                        {
                            textItemBuilder.AddMarkupContent(9, "<p>Biztos vagy benne, hogy törölni szeretnéd a profilodat? A törlés végleges és nem vonható vissza</p>");
                        }));
                        gridBuilder.CloseComponent();

                        gridBuilder.OpenComponent<MudItem>(11);
                        gridBuilder.AddAttribute(12, "xs", 12);
                        gridBuilder.AddAttribute(13, "Class", "h-20");
                        gridBuilder.AddAttribute(14, "ChildContent", (RenderFragment)(formItemBuilder =>
                        {
                            formItemBuilder.OpenComponent<MudForm>(15);
                            formItemBuilder.AddAttribute(16, "Model", Model);
                            formItemBuilder.AddAttribute(17, "Validation", validator.ValidateValue);
                            // Each keydown inside the form goes to Key.Enter together with
                            // OnSubmit, so the keyboard path ends in the same submit logic as the
                            // Törlés button.
                            formItemBuilder.AddAttribute(18, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, async (KeyboardEventArgs e) =>
                            {
                                await Key.Enter(e, OnSubmit);
                            }));
                            formItemBuilder.AddAttribute(19, "ChildContent", (RenderFragment)(formBuilder =>
                            {
                                Expression<Func<string>> passwordProperty = () => Model.Password;

                                formBuilder.OpenComponent<PasswordField>(20);
                                formBuilder.AddAttribute(21, "Id", "Password");
                                formBuilder.AddAttribute(22, "Label", "Jelszó");
                                formBuilder.AddAttribute(23, "ForProperty", passwordProperty);
                                formBuilder.AddAttribute(24, "PasswordValue", Model.Password);
                                // Manual two-way binding: PasswordValue passes the current
                                // Model.Password down, and this callback writes every change back.
                                // Without it, the model sent on submit would keep its initial
                                // value.
                                formBuilder.AddAttribute(25, "PasswordValueChanged", EventCallback.Factory.Create<string>(this, (string value) => { Model.Password = value; }));
                                formBuilder.CloseComponent();
                            }));
                            formItemBuilder.AddComponentReferenceCapture(26, value => form = (MudForm)value);
                            formItemBuilder.CloseComponent();
                        }));
                        gridBuilder.CloseComponent();
                    }));
                    contentBuilder.CloseComponent();
                }));
                wrapperBuilder.AddAttribute(27, "DialogActions", (RenderFragment)(actionsBuilder =>
                {
                    actionsBuilder.OpenComponent<MudButton>(28);
                    actionsBuilder.AddAttribute(29, "id", "Cancel");
                    actionsBuilder.AddAttribute(30, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
                    actionsBuilder.AddAttribute(31, "ChildContent", (RenderFragment)(cancelBuilder =>
                    {
                        cancelBuilder.AddMarkupContent(32, "Mégsem");
                    }));
                    actionsBuilder.CloseComponent();

                    actionsBuilder.OpenComponent<MudButton>(34);
                    actionsBuilder.AddAttribute(35, "id", "Submit");
                    actionsBuilder.AddAttribute(36, "Color", Color.Error);
                    actionsBuilder.AddAttribute(37, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnSubmit));
                    actionsBuilder.AddAttribute(38, "ChildContent", (RenderFragment)(submitBuilder =>
                    {
                        submitBuilder.AddMarkupContent(39, "Törlés");
                    }));
                    actionsBuilder.CloseComponent();
                }));
                wrapperBuilder.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(40, value => StateWrapper = (StateWrapper)value);
            builder.CloseComponent();
        }

        void Cancel()
        {
            MudDialog.Cancel();
        }

        // Validation runs first, and nothing is sent while the form is invalid. FetchData receives
        // the request delegate, the response handler, the failure message and a true flag. A null
        // response, or one whose Success is false or null, leaves the dialog open. On success the
        // dialog closes with DialogResult.Ok(true) before the front-end logout is awaited.
        async Task OnSubmit()
        {
            await form.Validate();
            if (form.IsValid)
            {
                await StateWrapper.FetchData(async () =>
                {
                    return await BackendService.Identity_User_DeleteMy(Model);
                },
                async (resp) =>
                {
                    if (resp?.Success ?? false)
                    {
                        MudDialog.Close(DialogResult.Ok(true));
                        await AuthenticationService.LogoutOnlyFrontend();
                    }
                },
                "Nem sikerült törölni a profilt",
                true);
            }
        }
    }
}
