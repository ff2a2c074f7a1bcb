// Stands in for the Prirorio framework (namespace Prirorio.TreeEntities): tree entities and the
// configuration of their tree codes per entity type.
using Microsoft.Extensions.Options;

namespace Prirorio.TreeEntities;

public interface ITree<T>
{
    string TreeCode { get; set; }

    int TreeLevel { get; set; }

    Guid? ParentId { get; set; }

    T Parent { get; set; }

    ICollection<T> Childrens { get; set; }
}

public record TreeCodeConfiguration(int CodeLength, string Separator);

public class TreeCodeOptions
{
    public Dictionary<Type, TreeCodeConfiguration> Configurations { get; } = new();

    public void Configure<T>(int codeLength, string separator)
    {
        Configurations[typeof(T)] = new TreeCodeConfiguration(codeLength, separator);
    }
}

public class TreeCodeGenerator<T>
{
    private readonly TreeCodeOptions _options;

    public TreeCodeGenerator(IOptions<TreeCodeOptions> options)
    {
        _options = options.Value;
    }

    public TreeCodeConfiguration GetConfiguration() => _options.Configurations[typeof(T)];
}
