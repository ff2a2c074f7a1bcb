/*
 * Holds the connection string name, plus a table prefix and schema that default to the shared
 * common settings and can be reassigned.
 */
using Prirorio.Data;

namespace Prirorio.Countries;

public static class PrirorioCountriesDbProperties
{
    public const string ConnectionStringName = "PrirorioCountries";

    public static string DbTablePrefix { get; set; } = PrirorioCommonDbProperties.DbTablePrefix;

    public static string DbSchema { get; set; } = PrirorioCommonDbProperties.DbSchema;
}
