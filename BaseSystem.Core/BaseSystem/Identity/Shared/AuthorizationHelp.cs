/*
 * Loads an RSA key from PEM text and builds JWT validation settings that check signature, issuer,
 * audience and lifetime against that key.
 */
using System;
using Microsoft.IdentityModel.Tokens;
using System.Security.Cryptography;

namespace BaseSystem.Identity.Shared
{
    public static class AuthorizationHelp
    {
        public static RsaSecurityKey GetRsaSecurityKey(string key)
        {
            // Escaped \n pairs, as in a PEM kept on one line in configuration, become real line
            // breaks so ImportFromPem can parse the text.
            string normalizedKey = key.Replace("\\n", "\n");
            RSA rsa = RSA.Create();
            rsa.ImportFromPem(normalizedKey);

            return new RsaSecurityKey(rsa);
        }

        public static TokenValidationParameters GetTokenValidationParameters(string issuer, string audience, RsaSecurityKey publicKey)
        {
            return new TokenValidationParameters
            {
                IssuerSigningKey = publicKey,
                ValidateIssuerSigningKey = true,
                ValidateIssuer = true,
                ValidIssuer = issuer,
                ValidateAudience = true,
                ValidAudience = audience,
                ClockSkew = TimeSpan.Zero,
                ValidateLifetime = true
            };
        }
    }
}
