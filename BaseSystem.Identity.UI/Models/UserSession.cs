namespace BaseSystem.Identity.UI.Models
{
    /// <summary>
    /// Session data serialized into session storage; the date fields are local time, converted from
    /// the JWT Unix seconds.
    /// </summary>
    public class UserSession
    {
        /// <summary>
        /// Access token
        /// </summary>
        public string AccessToken { get; set; } = string.Empty;
        /// <summary>
        /// Refresh token
        /// </summary>
        public string RefreshToken { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string Email { get; set; } = string.Empty;
        /// <summary>
        /// felhasználó azonosító
        /// </summary>
        public string Sub { get; set; } = string.Empty;
        /// <summary>
        /// One entry per "scope" claim of the access token; empty when the token has none.
        /// </summary>
        public List<string> Scopes { get; set; } = new List<string>();
        public string Issuer { get; set; } = string.Empty;
        public string Audience { get; set; } = string.Empty;

        /// <summary>
        /// Access Token lejárati idő
        /// </summary>
        public DateTime AccessTokenExpirationTime { get; set; }
        /// <summary>
        /// Refresh Token lejárati ideje
        /// </summary>
        public DateTime RefreshTokenExpirationTime { get; set; }
        /// <summary>
        /// Token érvényességének kezdőideje
        /// </summary>
        public DateTime NotBefore { get; set; }
        public DateTime IssuedAt { get; set; }
    }
}
