// Stands in for the Prirorio framework (namespace Prirorio.IdGenerator).
namespace Prirorio.IdGenerator;

public class GuidGenerator
{
    public Guid Create() => Guid.NewGuid();
}
