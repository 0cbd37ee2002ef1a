/*
 * Mediator request that carries the stored refresh token and is answered with a new token pair.
 */
using MediatR;

namespace BaseSystem.Identity.UI.Events
{
    public class TokenRefreshRequest : IRequest<TokenRefreshResponse>
    {
        public string RefreshToken { get; set; } = string.Empty;
    }
}
