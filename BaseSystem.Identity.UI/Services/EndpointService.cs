using BaseSystem.Core;
using System.Reflection;

namespace BaseSystem.Identity.UI.Services
{
    /// <summary>
    /// Builds a lookup of endpoint metadata from EndpointInfoAttribute on IApiService and every
    /// interface it inherits.
    /// </summary>
    public class EndpointService
    {
        /// <summary>
        /// Ezt a változót az applikáció indulásakor fel kell tölteni az összes végpont információval!
        /// Endpoint tulajdonnságokat a "BackendApi/Endpoints" projektben kereshetünk!
        /// Ide mindig azt a kiterjesztést <see cref="EndpointInfoAttribute"/> kell létrehozni, vagy módosítani, amivel publikálni szeretnénk egy végpontot!
        /// Létrehozás és módosítás esetén tegyük eleget a safe DTO-s kérések követelményeknek.
        /// </summary>
        private List<EndpointInfoAttribute> endpointConfig = new List<EndpointInfoAttribute>();

        public EndpointService()
        {
            GenerateEndpointConfig();
        }

        /// <summary>
        /// Ezt a metódust egy végpont hívásnál kell végrehajtani, vagy csak az applikáció indulásakor!
        /// </summary>
        public void GenerateEndpointConfig()
        {
            // Recurses through inherited interfaces; an interface reached by several paths is
            // processed once, so each endpoint is added once.
            var visited = new HashSet<Type>();
            void ProcessInterface(Type type)
            {
                if (!visited.Add(type))
                    return;

                var methods = from m in type.GetMethods()
                              where m.GetCustomAttribute<EndpointInfoAttribute>() != null
                              select m;

                foreach (var method in methods)
                {
                    EndpointInfoAttribute? attribute = method.GetCustomAttribute<EndpointInfoAttribute>();
                    if (attribute != null)
                        endpointConfig.Add(attribute);
                }

                var interfaces = type.GetInterfaces();
                foreach (var item in interfaces)
                {
                    ProcessInterface(item);
                }
            }

            ProcessInterface(typeof(IApiService));
        }

        /// <summary>
        /// Matching is exact and case-sensitive on both method and path, so the path must be given
        /// without a leading slash.
        /// </summary>
        public bool EndpointIsProtected(string httpMethod, string path)
        {
            // SingleOrDefault throws when two entries match, i.e. when an endpoint is defined twice.
            EndpointInfoAttribute? endpointInfo = (from x in endpointConfig
                                                  where x.HttpMethod.Equals(httpMethod) && x.Path.Equals(path)
                                                  select x).SingleOrDefault();
            // An unknown endpoint throws rather than defaulting, so every request through the
            // handler must hit a registered endpoint.
            if (endpointInfo == null) {
                throw new InvalidOperationException("A keresett végpont információ nem található.");
            }

            return !endpointInfo.IsPublic;
        }
    }
}
