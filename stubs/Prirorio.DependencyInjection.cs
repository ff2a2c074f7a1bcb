// Stands in for the Prirorio framework (namespace Prirorio.DependencyInjection): marks the classes that
// the host registers, and as which services (see PrirorioModuleHost).
namespace Prirorio.DependencyInjection;

public enum DependencyInjectionInclude
{
    Default,
    Interfaces
}

[AttributeUsage(AttributeTargets.Class)]
public class DependencyInjectionAttribute : Attribute
{
    public DependencyInjectionAttribute(params Type[] serviceTypes)
    {
        ServiceTypes = serviceTypes;
    }

    public DependencyInjectionAttribute(DependencyInjectionInclude include)
    {
        Include = include;
        ServiceTypes = [];
    }

    public DependencyInjectionInclude Include { get; }

    public Type[] ServiceTypes { get; }
}
