/*
 * One upgrade step: the script that takes a database from the source version to the target
 * version.
 */
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface IDbUpgradeItem : IFieldObject
    {
        int SourceVersion { get; set; }
        int TargetVersion { get; set; }
        string UpgradeScript { get; set; }
    }
}
