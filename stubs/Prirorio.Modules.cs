// Stands in for the Prirorio framework (namespace Prirorio.Modules): a module, and the host's part that
// builds the service provider for it.
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using Prirorio.AutoMapper;
using Prirorio.Caching;
using Prirorio.Data;
using Prirorio.DependencyInjection;
using Prirorio.Domain.Services;
using Prirorio.EventBus;
using Prirorio.IdGenerator;
using Prirorio.ResourceFiles;
using Prirorio.TreeEntities;
using Prirorio.Uow;

namespace Prirorio.Modules;

public interface IConfigureServiceContext : IServiceCollection
{
}

public class ConfigureServiceContext : ServiceCollection, IConfigureServiceContext
{
}

public abstract class PrirorioModule
{
    public abstract void ConfigureService(IConfigureServiceContext services);
}

public static class PrirorioModuleHost
{
    public static ServiceProvider BuildServiceProvider<TModule>()
        where TModule : PrirorioModule, new()
    {
        var services = new ConfigureServiceContext();
        services.AddDistributedMemoryCache();
        services.AddSingleton(typeof(IDistributedCache<>), typeof(DistributedCache<>));
        services.AddSingleton<IUnitOfWorkManager, UnitOfWorkManager>();
        services.AddSingleton<LocalEventBus>();
        services.AddSingleton<GuidGenerator>();
        services.AddSingleton(typeof(TreeCodeGenerator<>));
        services.AddSingleton<ResourceFileRegistrationContext>();

        foreach (var type in typeof(TModule).Assembly.GetTypes().Where(x => x.IsClass && !x.IsAbstract))
        {
            var attribute = type.GetCustomAttribute<DependencyInjectionAttribute>();
            if (attribute is not null)
            {
                services.AddSingleton(type);
                var serviceTypes = attribute.ServiceTypes.Length > 0 ? attribute.ServiceTypes
                    : attribute.Include == DependencyInjectionInclude.Interfaces ? type.GetInterfaces()
                    : type.GetInterfaces().Where(x => x.Name == $"I{type.Name}");
                foreach (var serviceType in serviceTypes)
                {
                    services.AddSingleton(serviceType, serviceProvider => serviceProvider.GetRequiredService(type));
                }
            }
            else if (type.IsSubclassOf(typeof(DomainService)))
            {
                services.AddTransient(type, serviceProvider =>
                {
                    var domainService = (DomainService)ActivatorUtilities.CreateInstance(serviceProvider, type);
                    domainService.GuidGenerator = serviceProvider.GetRequiredService<GuidGenerator>();
                    return domainService;
                });
            }
            else if (typeof(IDataSeedContributor).IsAssignableFrom(type))
            {
                services.AddTransient(typeof(IDataSeedContributor), type);
            }
        }

        var module = new TModule();
        module.ConfigureService(services);
        var autoMapperContext = new AutoMapperConfigurationContext();
        (module as IOnConfigureAutoMapperStep)?.ConfigureAutoMapper(autoMapperContext);
        services.AddSingleton(autoMapperContext);

        var serviceProvider = services.BuildServiceProvider();
        var resourceFiles = serviceProvider.GetRequiredService<ResourceFileRegistrationContext>();
        foreach (var registration in serviceProvider.GetServices<IResourceFileRegistration>())
        {
            registration.Register(resourceFiles);
        }

        return serviceProvider;
    }
}
