/*
 * Contract for seeding country data, run through SeedAsync with no arguments.
 */
using System.Threading.Tasks;

namespace Prirorio.Countries;

public interface ICountriesDataSeeder
{
    Task SeedAsync();
}
