using System.Text;

namespace BaseSystem
{
    /// <summary>
    /// Hashes scope names the same way in every process (32-bit FNV-1a over UTF-8), so a token's
    /// scope claims can be compared with the names a client checks.
    /// </summary>
    public static class HashHelper
    {
        public static uint GetHash(string value)
        {
            uint hash = 2166136261;
            foreach (byte b in Encoding.UTF8.GetBytes(value))
            {
                hash = (hash ^ b) * 16777619;
            }
            return hash;
        }
    }
}
