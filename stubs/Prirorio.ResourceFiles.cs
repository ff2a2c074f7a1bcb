// Stands in for the Prirorio framework (namespace Prirorio.ResourceFiles): records the embedded
// resource roots that modules register.
using System.Reflection;

namespace Prirorio.ResourceFiles;

public interface IResourceFileRegistration
{
    void Register(IResourceFileRegistrationContext context);
}

public interface IResourceFileRegistrationContext
{
    void AddEmbedded<TModule>(string root);
}

public class ResourceFileRegistrationContext : IResourceFileRegistrationContext
{
    public List<(Assembly Assembly, string Root)> Embedded { get; } = new();

    public void AddEmbedded<TModule>(string root)
    {
        Embedded.Add((typeof(TModule).Assembly, root));
    }
}
