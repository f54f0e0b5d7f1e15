/*
 * Wires the SQL Server-backed dictionary data layer into dependency injection: cache components,
 * business services, a pooled DictionarySqlDbContext and a scoped repository for each dictionary
 * area, then the FaQs, timezone and system-parameter parts.
 * RegisterDictionarySqlServerDbServiceComponents is the entry point and calls the other methods.
 * RegisterDictionaryDbComponents is invoked again from the FaQs and timezone registrations, and
 * RegisterCacheComponents again from the timezone one. Each of those helpers can therefore be
 * called on its own and still register the context and cache it relies on. Every repository is
 * scoped, so each DI scope gets its own instance sharing that scope's context.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using GALREVAN.Dictionary.Business;
using GALREVAN.Dictionary.Business.Bank;
using GALREVAN.Dictionary.Business.CarBrand;
using GALREVAN.Dictionary.Business.Country;
using GALREVAN.Dictionary.Business.Currency;
using GALREVAN.Dictionary.Business.Language;
using GALREVAN.Dictionary.Business.Province;
using GALREVAN.Dictionary.Business.ProvinceV2;
using GALREVAN.Dictionary.Business.SqlServer.Implementations;
using GALREVAN.Dictionary.Business.Timezones;
using GALREVAN.Dictionary.BusinessSqlServer.Implementations;
using GALREVAN.Dictionary.DB.Configs;
using GALREVAN.Dictionary.DbSqlServer;
using GALREVAN.Dictionary.FaQs.Business;
using GALREVAN.Dictionary.SystemParameters.Business;
using GALREVAN.Framework.Cache.Integrations;

namespace GALREVAN.Dictionary.Business.SqlServer;

public static class DictionaryServiceCollectionExtensions
{
    /// <summary>
    /// Returns the same collection so calls can be chained. Cache and business services are
    /// registered first, then the context, then the repositories that consume them.
    /// </summary>
    public static IServiceCollection RegisterDictionarySqlServerDbServiceComponents(
        this IServiceCollection services, IConfiguration configuration)
    {
        services.RegisterCacheComponents(configuration);

        services.RegisterDictionaryServiceComponents(configuration);
        // Register the services.
        services.RegisterDictionaryDbComponents(configuration);

        // Country.
        services.AddScoped<ICountryRepository, SqlServerCountryRepository>();
        // Province
        services.AddScoped<IProvinceRepository, SqlServerProvinceRepository>();
        services.AddScoped<IDistrictRepository, SqlServerDistrictRepository>();
        services.AddScoped<IWardRepository, SqlServerWardRepository>();
        // Language.
        services.AddScoped<ILanguageRepository, SqlServerLanguageRepository>();
        // Currency.
        services.AddScoped<ICurrencyRepository, SqlServerCurrencyRepository>();
        services.AddScoped<ICurrencyRateRepository, SqlServerCurrencyRateRepository>();
        // Bank.
        services.AddScoped<IBankRepository, SqlServerBankRepository>();
        // Customs Branch.
        services.AddScoped<Interfaces.ICustomsBranchRepository, Implementations.SqlServerCustomsBranchRepository>();
        // Ethnic.
        services.AddScoped<Interfaces.IEthnicRepository, Implementations.SqlServerEthnicRepository>();
        // Gender.
        services.AddScoped<Interfaces.IGenderRepository, Implementations.SqlServerGenderRepository>();
        // CarBrand.
        services.AddScoped<ICarBrandRepository, SqlServerCarBrandRepository>();

        // ProvinceV2
        services.AddScoped<IProvinceV2Repository, SqlServerProvinceV2Repository>();
        services.AddScoped<IWardV2Repository, SqlServerWardV2Repository>();
        // Register the FaQs services.
        services.RegisterFaQsSqlDbServiceComponents(configuration);
        // Register the Timezone services.
        services.RegisterTimezoneServiceComponents(configuration);
        // Register the SysParam services.
        services.RegisterSysParamServiceComponents(configuration);

        return services;
    }

    /// <summary>
    /// Connection settings come from configuration at registration time, but the UseSqlServer
    /// lambda only runs when the pool builds its first context.
    /// </summary>
    public static IServiceCollection RegisterDictionaryDbComponents(
        this IServiceCollection services, IConfiguration configuration)
    {
        var dbSettings = configuration.GetSection("DictionaryDbSettings").Get<DictionaryDbSettings>();
        // Falls back to the shared DbSettings section when the dictionary-specific section is
        // absent or its connection string is blank.
        if (dbSettings == null || string.IsNullOrWhiteSpace(dbSettings.ConnectionString))
        {
            dbSettings = configuration.GetSection("DbSettings").Get<DictionaryDbSettings>();
        }

        // If neither section yields settings, dbSettings is null here, and the failure appears
        // when a context is first resolved, not during registration. The pool keeps at most 1024
        // reusable context instances.
        services.AddDbContextPool<DictionarySqlDbContext>(x => x.UseSqlServer(dbSettings!.ConnectionString)
            , poolSize: 1024);

        return services;
    }

    public static IServiceCollection RegisterFaQsSqlDbServiceComponents(
        this IServiceCollection services, IConfiguration configuration)
    {
        services.RegisterDictionaryDbComponents(configuration);
        services.AddScoped<IFaQsRepository, SqlFaQsesRepository>();
        return services;
    }

    /// <summary>
    /// Registers cache components and the context itself, so it works standalone as well as from
    /// the main entry point.
    /// </summary>
    public static IServiceCollection RegisterTimezoneServiceComponents(
        this IServiceCollection services, IConfiguration configuration)
    {
        // Register the services.
        services.RegisterCacheComponents(configuration);

        services.RegisterDictionaryDbComponents(configuration);

        services.AddScoped<ITimezoneRepository, SqlTimezoneRepository>();
        return services;
    }
    
    /// <summary>
    /// Only adds scoped mappings; it configures no cache or database context of its own.
    /// </summary>
    public static IServiceCollection RegisterSysParamServiceComponents(
        this IServiceCollection services, IConfiguration configuration)
    {
        services.AddScoped<ISysParamRepository, SysParamRepository>();
        services.AddScoped<ISysParamCategoryRepository, SysParamCategoryRepository>();
        services.AddScoped<ISysParamService, SysParamService>();
        return services;
    }
}
