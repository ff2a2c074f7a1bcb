// Stands in for the Prirorio framework (namespace Prirorio.Data).
namespace Prirorio.Data;

public interface IDataSeedContributor
{
    Task SeedAsync(DataSeedContext context);
}

public class DataSeedContext
{
}

public static class PrirorioCommonDbProperties
{
    public static string DbTablePrefix { get; set; } = "Prirorio";

    public static string? DbSchema { get; set; }
}
