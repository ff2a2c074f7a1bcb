/*
 * Forwards the framework's seed call to the injected country seeder; the seed context is not
 * passed on, so every seed run does the same country seeding.
 */
using System.Threading.Tasks;

using Prirorio.Data;

namespace Prirorio.Countries;

public class CountriesDataSeedContributor : IDataSeedContributor
{
    private readonly ICountriesDataSeeder _countriesDataSeeder;

    public CountriesDataSeedContributor(
        ICountriesDataSeeder countriesDataSeeder
        )
    {
        _countriesDataSeeder = countriesDataSeeder;
    }

    public async Task SeedAsync(DataSeedContext context)
    {
        await _countriesDataSeeder.SeedAsync().ConfigureAwait(false);
    }
}
