/*
 * Helpers for reading JWT claims that throw instead of returning null. Types are compared exactly
 * and case-sensitively, and the first matching claim is used.
 */
using System.Security.Claims;

namespace BaseSystem.Identity.UI.Extensions
{
    public static class ClaimExtensions
    {
        public static Claim Get(this IEnumerable<Claim> claims, string type)
        {
            Claim? claim = claims.FirstOrDefault(x => x.Type.Equals(type));
            if (claim == null)
            {
                throw new ArgumentException(nameof(claim));
            }
            return claim;
        }
        public static string GetValue(this IEnumerable<Claim> claims, string type)
        {
            return claims.Get(type).Value;
        }
        public static DateTime GetDateTime(this Claim claim)
        {
            // Claim values are Unix seconds, e.g. "60" becomes 1970-01-01 00:01:00 UTC, then local
            // time. Non-numeric or out-of-range text leaves the value at 0 and throws.
            int.TryParse(claim.Value, out int value);
            if (value == 0)
                throw new InvalidDataException(nameof(claim));

            DateTime dateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            dateTime = dateTime.AddSeconds(value);

            return dateTime.ToLocalTime();
        }
    }
}
