// Stands in for the Prirorio framework (namespace Prirorio.Domain.Entities).
namespace Prirorio.Domain.Entities;

public abstract class Entity<TKey>
{
    public virtual TKey Id { get; set; } = default!;
}
