/*
 * Parses a string into an enum member case-insensitively, e.g. "red" to Red. It throws on null or
 * empty input and when no member matches.
 */
namespace BaseSystem.Identity.UI.Extensions
{
    public static class EnumExtensions
    {
        public static T ToEnum<T>(this String value) where T : struct
        {
            if (String.IsNullOrEmpty(value))
                throw new ArgumentNullException($"{nameof(ToEnum)}");

            if (!Enum.TryParse(value, ignoreCase: true, out T enumValue))
                throw new NotImplementedException($"A '{typeof(T)}' Enum típusban nem található '{value}' nevű elem.");

            return enumValue;
        }
    }
}
