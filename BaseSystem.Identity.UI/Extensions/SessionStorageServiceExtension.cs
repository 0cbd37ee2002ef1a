using BaseSystem.Identity.UI.Authentication;
using Blazored.SessionStorage;
using System.Text;
using System.Text.Json;

namespace BaseSystem.Identity.UI.Extensions
{
    /// <summary>
    /// Values are only Base64-encoded JSON, so anyone able to read session storage can decode them.
    /// </summary>
    public static class SessionStorageServiceExtension
    {
        /// <summary>
        /// Elmenti bemenet <paramref name="item"/> -et Base64 codolással, Json konvertálással a sessionStorageben <paramref name="key"/> alatt.
        /// </summary>
        /// <param name="sessionStorageService">SessionStorageService kiterjesztése</param>
        /// <param name="key">SessionStorage tároláshoz használatos kulcs érték</param>
        /// <param name="item">Json objektum, amit el szeretnénk menteni SessionStorageba.</param>
        public static async Task SaveItemEncryptedAsync<T>(this ISessionStorageService sessionStorageService, string key, T item)
        {
            var json = JsonSerializer.Serialize(item);
            string base64json = Convert.ToBase64String(Encoding.UTF8.GetBytes(json));

            await sessionStorageService.SetItemAsync(key, base64json);
        }

        /// <summary>
        /// Lekéri a ${paraméter<key>} kulcs alapján a ${paraméter<key>} -nál az értéket a sessionStorage tárolóból, base64 dekódolva, Json konvertálással visszatér az értékkel
        /// </summary>
        /// <param name="sessionStorageService"></param>
        /// <param name="key">SessionStorage keresési kulcs</param>
        /// <returns>A kulcshoz visszatérési érték</returns>
        public static async Task<T?> ReadEncryptedItemAsync<T>(this ISessionStorageService sessionStorageService, string key)
        {
            string? base64Json = await sessionStorageService.GetItemAsync<string>(key);
            if (string.IsNullOrEmpty(base64Json))
            {
                // A missing or empty entry yields default, which is null for reference types.
                return default!;
            }

            // A stored value that is not valid Base64 throws FormatException here.
            byte[] raw = Convert.FromBase64String(base64Json);
            return JsonSerializer.Deserialize<T>(Encoding.UTF8.GetString(raw))!;
        }
    }
}
