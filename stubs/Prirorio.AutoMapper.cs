// Stands in for the Prirorio framework (namespace Prirorio.AutoMapper): AutoMapper's IMapper, built
// from the profiles that the module adds.
using AutoMapper;
using AutoMapper.Internal;
using Microsoft.Extensions.DependencyInjection;

namespace Prirorio.AutoMapper;

public interface IOnConfigureAutoMapperStep
{
    void ConfigureAutoMapper(IOnAutoMapperConfigurationContext context);
}

public interface IOnAutoMapperConfigurationContext
{
    void AddProfile<TProfile>(bool validate) where TProfile : Profile, new();
}

public class AutoMapperConfigurationContext : IOnAutoMapperConfigurationContext
{
    public List<(Profile Profile, bool Validate)> Profiles { get; } = new();

    public void AddProfile<TProfile>(bool validate) where TProfile : Profile, new()
    {
        Profiles.Add((new TProfile(), validate));
    }
}

public static class AutoMapperServiceCollectionExtensions
{
    public static IServiceCollection AddAutoMapperObjectMapper<TModule>(this IServiceCollection services)
    {
        return services.AddSingleton<IMapper>(serviceProvider =>
        {
            var profiles = serviceProvider.GetRequiredService<AutoMapperConfigurationContext>().Profiles;
            var configuration = new MapperConfiguration(expression =>
                profiles.ForEach(x => expression.AddProfile(x.Profile)));
            foreach (var profile in profiles.Where(x => x.Validate))
            {
                configuration.Internal().AssertConfigurationIsValid(profile.Profile.ProfileName);
            }

            return configuration.CreateMapper();
        });
    }
}
