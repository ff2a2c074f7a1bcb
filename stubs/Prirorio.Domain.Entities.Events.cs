// Stands in for the Prirorio framework (namespace Prirorio.Domain.Entities.Events).
namespace Prirorio.Domain.Entities.Events;

public class EntityChangedEventData<TEntity>
{
    public EntityChangedEventData(TEntity entity)
    {
        Entity = entity;
    }

    public TEntity Entity { get; }
}
