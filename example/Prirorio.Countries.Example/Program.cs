// The host's part: loads the Countries module, seeds it and prints the countries that the store gives.
using Microsoft.Extensions.DependencyInjection;
using Prirorio.Countries;
using Prirorio.Data;
using Prirorio.Modules;

// Seeding finishes before the store is read, so the printed list holds the countries the
// contributors insert.
await using var serviceProvider = PrirorioModuleHost.BuildServiceProvider<PrirorioCountriesDomainModule>();
foreach (var contributor in serviceProvider.GetServices<IDataSeedContributor>())
{
    // Contributors run one after another, each awaited before the next starts.
    await contributor.SeedAsync(new DataSeedContext()).ConfigureAwait(false);
}

foreach (var country in await serviceProvider.GetRequiredService<ICountryStore>().GetAllAsync().ConfigureAwait(false))
{
    Console.WriteLine($"{country.TreeCode} {country.TreeLevel} {country.Name} {country.PhoneCode}");
}
