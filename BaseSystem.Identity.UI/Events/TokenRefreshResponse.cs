/*
 * The new access and refresh token pair returned after a successful refresh.
 */
namespace BaseSystem.Identity.UI.Events
{
    public class TokenRefreshResponse
    {
        public string AccessToken { get; set; } = string.Empty;
        public string RefreshToken { get; set; } = string.Empty;
    }
}
