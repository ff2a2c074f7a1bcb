// Stands in for the Prirorio framework (namespace Prirorio.Domain.Services).
using Prirorio.IdGenerator;

namespace Prirorio.Domain.Services;

public abstract class DomainService
{
    /// <summary>Set by the host when it creates the service.</summary>
    public GuidGenerator GuidGenerator { get; set; } = default!;
}
