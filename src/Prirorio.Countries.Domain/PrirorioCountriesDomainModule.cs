/*
 * Registers the module's AutoMapper profile and object mapper, sets tree-code options for Country
 * and Region, and adds the module's embedded resource files under its resource path.
 */
using Prirorio.AutoMapper;
using Prirorio.DependencyInjection;
using Prirorio.Modules;
using Prirorio.ResourceFiles;
using Prirorio.TreeEntities;

using Microsoft.Extensions.DependencyInjection;

namespace Prirorio.Countries;

[DependencyInjection(typeof(IResourceFileRegistration))]
public class PrirorioCountriesDomainModule : PrirorioModule, IOnConfigureAutoMapperStep, IResourceFileRegistration
{
    public void ConfigureAutoMapper(IOnAutoMapperConfigurationContext context)
    {
        context.AddProfile<PrirorioCountryDomainAutoMapperProfile>(true);
    }

    public override void ConfigureService(IConfigureServiceContext services)
    {
        services.AddAutoMapperObjectMapper<PrirorioCountriesDomainModule>();

        services.Configure<TreeCodeOptions>(options =>
        {
            // Country and Region get the same settings. CountryManager reads the "/" separator
            // when it builds TreeName, so changing it changes the paths written by later creates
            // and updates.
            options.Configure<Country>(5, "/");
            options.Configure<Region>(5, "/");
        });
    }

    public void Register(IResourceFileRegistrationContext context)
    {
        context.AddEmbedded<PrirorioCountriesDomainModule>("Prirorio/Countries/Resources");
    }
}
