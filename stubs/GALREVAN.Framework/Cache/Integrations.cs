// A small working replacement of the maker's framework package, which no registry serves.
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace GALREVAN.Framework.Cache.Integrations;

public static class CacheServiceCollectionExtensions
{
    /// <summary>
    /// Registers the memory cache and the ICacheService over it; a second call adds nothing.
    /// </summary>
    public static IServiceCollection RegisterCacheComponents(this IServiceCollection services, IConfiguration configuration)
    {
        services.AddMemoryCache();
        services.TryAddSingleton<ICacheService, MemoryCacheService>();
        return services;
    }
}
