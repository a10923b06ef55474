using System;


namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The UserTaskEntity entity as its callers see it.</summary>
    public interface IUserTaskEntity : IEntity
    {
        string Context { get; set; }
        Guid GuidValue { get; }
        bool IsSystemTask { get; }
        string Path { get; set; }
        Guid TaskSubType { get; set; }
        Guid TaskType { get; set; }
    }
}
