
namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    /// <summary>The entity types whose entities stand in folders of their own on the server.</summary>
    internal static class KnownEntityFolderNames
    {
        public const string Networks = "Networks";
        public const string OutputBehaviors = "OutputBehaviors";
        public const string Partitions = "Partitions";
    }

    /// <summary>Names the entity models use.</summary>
    internal static class Constants
    {
        public static class EntityTypes
        {
            public const string AREAS = "Areas";
        }
    }
}
