using System;

namespace Lantedor.Sdk.Rest.Client.Attributes
{
    /// <summary>
    /// Binds a server entity type name to the interface and the class that model it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public class EntityTypeAttribute : Attribute
    {
        public EntityTypeAttribute(string entityType, Type interfaceType, Type classType)
        {
            EntityType = entityType;
            InterfaceType = interfaceType;
            ClassType = classType;
        }

        public string EntityType { get; }

        public Type InterfaceType { get; }

        public Type ClassType { get; }
    }
}
