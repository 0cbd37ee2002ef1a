using System;

namespace BaseSystem.Core
{
    /// <summary>
    /// Describes one API endpoint: its verb and path relative to the API base address, whether it
    /// needs no token (public), whether every user holds it (default) and whether it is in use.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class EndpointInfoAttribute : Attribute
    {
        public EndpointInfoAttribute(string description, string httpMethod, string path, bool isPublic, bool isDefault, bool isActive)
        {
            Description = description;
            HttpMethod = httpMethod;
            Path = path;
            IsPublic = isPublic;
            IsDefault = isDefault;
            IsActive = isActive;
        }

        public string Description { get; }
        public string HttpMethod { get; }
        public string Path { get; }
        public bool IsPublic { get; }
        public bool IsDefault { get; }
        public bool IsActive { get; }
    }
}
