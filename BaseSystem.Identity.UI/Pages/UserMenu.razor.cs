/*
 * Renders the signed-in user's account menu by building the render tree by hand. For an authorized
 * user, an avatar showing the first letter of the name opens a menu with the name, the email
 * claim, a profile link and a logout item. The component subscribes to the authentication state
 * provider when initialized and unsubscribes when disposed, so it re-renders whenever the
 * authentication state changes.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using BaseSystem.Identity.UI.Services;
using MudBlazor;
using System.Threading.Tasks;

namespace BaseSystem.Identity.UI.Pages {
#pragma warning disable 1591
  /// <summary>
  /// IDisposable lets the renderer call Dispose when the component is removed, which detaches the
  /// handler added in OnInitialized.
  /// </summary>
  public class UserMenu : ComponentBase, IDisposable
  {
    private const string ProfileIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 12c2.21 0 4-1.79 4-4s-1.79-4-4-4-4 1.79-4 4 1.79 4 4 4zm0 2c-2.67 0-8 1.34-8 4v2h16v-2c0-2.66-5.33-4-8-4z\"/>";
    private const string LogoutIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M10.09 15.59L11.5 17l5-5-5-5-1.41 1.41L12.67 11H3v2h9.67l-2.58 2.59zM19 3H5c-1.11 0-2 .9-2 2v4h2V5h14v14H5v-4H3v4c0 1.1.89 2 2 2h14c1.1 0 2-.9 2-2V5c0-1.1-.9-2-2-2z\"/>";
    /// <summary>
    /// Claim type used to look up the email shown under the name; a user without this claim gets an
    /// empty second line.
    /// </summary>
    private const string EmailClaimType = "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/emailaddress";

    [Inject] AuthenticationStateProvider AuthenticationStateProvider { get; set; }
    [Inject] NavigationManager NavigationManager { get; set; }
    [Inject] AuthenticationService AuthenticationService { get; set; }

    /// <summary>
    /// The renderer uses each hard-coded sequence number to match frames between renders, so the
    /// numbers must stay constant and unique within each builder when content is added or moved.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
      builder.OpenComponent<AuthorizeView>(0);
      // Only the Authorized fragment is supplied, so nothing renders for anonymous users; every
      // nested fragment reads context.User through this closure.
      builder.AddAttribute(1, "Authorized", new RenderFragment<AuthenticationState>(context => menuBuilder =>
      {
        menuBuilder.OpenComponent<MudMenu>(2);
        menuBuilder.AddComponentParameter(3, "id", "UserMenu");
        menuBuilder.AddComponentParameter(4, "AnchorOrigin", Origin.BottomRight);
        menuBuilder.AddComponentParameter(5, "TransformOrigin", Origin.TopRight);
        menuBuilder.AddAttribute(6, "ActivatorContent", new RenderFragment(activatorBuilder =>
        {
          activatorBuilder.OpenComponent<MudAvatar>(7);
          activatorBuilder.AddComponentParameter(8, "id", "UserMenuAvatar");
          activatorBuilder.AddComponentParameter(9, "Color", Color.Secondary);
          activatorBuilder.AddAttribute(10, "ChildContent", new RenderFragment(avatarBuilder =>
          {
            // A user named "anna" shows "A"; a missing identity or an empty name shows "?".
            avatarBuilder.AddContent(11, GetFirstLetterOfName(context.User.Identity?.Name));
          }));
          activatorBuilder.CloseComponent();
        }));
        menuBuilder.AddAttribute(12, "ChildContent", new RenderFragment(itemsBuilder =>
        {
          itemsBuilder.OpenComponent<MudPaper>(13);
          itemsBuilder.AddComponentParameter(14, "Square", true);
          itemsBuilder.AddAttribute(15, "ChildContent", new RenderFragment(paperBuilder =>
          {
            paperBuilder.OpenComponent<MudText>(16);
            paperBuilder.AddComponentParameter(17, "Typo", Typo.h6);
            paperBuilder.AddComponentParameter(18, "Class", "px-4");
            paperBuilder.AddAttribute(19, "ChildContent", new RenderFragment(textBuilder =>
            {
              textBuilder.AddContent(20, context.User.Identity?.Name);
            }));
            paperBuilder.CloseComponent();
            paperBuilder.OpenComponent<MudText>(22);
            paperBuilder.AddComponentParameter(23, "Typo", Typo.body2);
            paperBuilder.AddComponentParameter(24, "Class", "px-4 mud-text-secondary");
            paperBuilder.AddAttribute(25, "ChildContent", new RenderFragment(textBuilder =>
            {
              // FindFirst yields null when the claim is absent, and the null-conditional turns
              // that into empty content instead of throwing.
              textBuilder.AddContent(26, context.User.FindFirst(EmailClaimType)?.Value);
            }));
            paperBuilder.CloseComponent();
          }));
          itemsBuilder.CloseComponent();

          itemsBuilder.OpenComponent<MudDivider>(28);
          itemsBuilder.CloseComponent();

          itemsBuilder.OpenComponent<MudMenuItem>(30);
          itemsBuilder.AddComponentParameter(31, "id", "Profile");
          // The lambda ignores the mouse event arguments and navigates client-side.
          itemsBuilder.AddComponentParameter(33, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigationManager.NavigateTo("/profile")));
          itemsBuilder.AddAttribute(34, "ChildContent", new RenderFragment(itemBuilder =>
          {
            itemBuilder.OpenComponent<MudIcon>(35);
            itemBuilder.AddComponentParameter(36, "Icon", ProfileIcon);
            itemBuilder.CloseComponent();
            itemBuilder.AddMarkupContent(37, " Profil ");
          }));
          itemsBuilder.CloseComponent();

          itemsBuilder.OpenComponent<MudMenuItem>(39);
          itemsBuilder.AddComponentParameter(40, "id", "Logout");
          // Logout is passed as a method group, so its own signature decides whether the callback
          // is awaited.
          itemsBuilder.AddComponentParameter(42, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, AuthenticationService.Logout));
          itemsBuilder.AddAttribute(43, "ChildContent", new RenderFragment(itemBuilder =>
          {
            itemBuilder.OpenComponent<MudIcon>(44);
            itemBuilder.AddComponentParameter(45, "Icon", LogoutIcon);
            itemBuilder.CloseComponent();
            itemBuilder.AddMarkupContent(46, " Kilépés ");
          }));
          itemsBuilder.CloseComponent();
        }));
        menuBuilder.CloseComponent();
      }));
      builder.CloseComponent();
    }

    /// <summary>
    /// Upper-cases the first character with the current culture, or returns "?" for null or empty
    /// input so the avatar is never blank.
    /// </summary>
    private string GetFirstLetterOfName(string name)
    {
      if (string.IsNullOrEmpty(name))
      {
        return "?";
      }
      return name[0].ToString().ToUpper();
    }

    protected override void OnInitialized()
    {
      // Subscribing here means the injected provider is already set.
      AuthenticationStateProvider.AuthenticationStateChanged += OnAuthenticationStateChanged;
    }

    /// <summary>
    /// The task is not awaited; the handler only requests a re-render so the menu rebuilds from the
    /// current state.
    /// </summary>
    private void OnAuthenticationStateChanged(Task<AuthenticationState> task)
    {
      StateHasChanged();
    }

    /// <summary>
    /// The provider is registered as scoped and outlives this component; without unsubscribing it
    /// would keep the component alive and keep calling StateHasChanged on it.
    /// </summary>
    public void Dispose()
    {
      AuthenticationStateProvider.AuthenticationStateChanged -= OnAuthenticationStateChanged;
    }
  }
}
#pragma warning restore 1591
