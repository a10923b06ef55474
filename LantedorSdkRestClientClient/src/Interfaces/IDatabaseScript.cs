/*
 * A database creation script for an expected version, plus upgrade items that each go from a
 * source version to a target version.
 */
using Lantedor.Sdk.Rest.Client.Helpers;
using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface IDatabaseScript : IFieldObject
    {
        int ExpectedVersion { get; set; }
        string CreationScript { get; set; }
        IList<IDbUpgradeItem> UpgradeItems { get; set; }
    }
}
