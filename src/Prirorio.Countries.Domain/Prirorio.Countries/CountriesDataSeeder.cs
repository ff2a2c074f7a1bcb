/*
 * Reseeds the country repository from a JSON resource embedded in this assembly, whose name is
 * this class's namespace followed by Locales.Countries.json.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;
using Prirorio.DependencyInjection;
using Prirorio.Domain.Repositories;
using Microsoft.Extensions.Logging;

namespace Prirorio.Countries.Domain.Prirorio.Countries;

[DependencyInjection]
public class CountriesDataSeeder : ICountriesDataSeeder
{

    public CountriesDataSeeder(IRepository<Country> countryRepository)
    {
        CountryRepository = countryRepository;
    }

    protected IRepository<Country> CountryRepository { get; }

    public async Task SeedAsync()
    {
        var assembly = typeof(CountriesDataSeeder).Assembly;
        var resourceName =
            $"{typeof(CountriesDataSeeder).Namespace}.Locales.Countries.json";

        await using var stream = assembly.GetManifestResourceStream(resourceName);
        // If the resource is absent nothing happens; otherwise every existing country is removed
        // before the JSON is read, so a null result leaves the repository empty.
        if (stream is not null)
        {
            var countryTreeCodeGenerator = CountryRepository.TreeCodeGenerator;
            await CountryRepository.RemoveAllAsync();
           
            var countriesWithChildren = await  JsonSerializer.DeserializeAsync<List<Country>>(stream);
            if (countriesWithChildren != null)
            {
                // The deserialized list is flattened with the repository's tree code generator,
                // and the result is inserted in one call.
                var countries = countriesWithChildren.FlattenWithTreeCodes(countryTreeCodeGenerator);
                await CountryRepository.InsertManyAsync(countries);
            }
        }
    }
}
