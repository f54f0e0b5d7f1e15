using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace GALREVAN.Dictionary.Business;

public static class DictionaryServiceComponents
{
    /// <summary>
    /// The dictionary service layer over the repositories; it has no services yet.
    /// </summary>
    public static IServiceCollection RegisterDictionaryServiceComponents(
        this IServiceCollection services, IConfiguration configuration)
    {
        return services;
    }
}
