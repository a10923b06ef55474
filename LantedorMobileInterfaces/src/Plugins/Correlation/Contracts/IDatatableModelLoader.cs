using System;

namespace Lantedor.Plugins.Correlation.Contracts
{
    /// <summary>
    /// Reads one row of a correlation report by column position.
    /// </summary>
    public interface IDatatableModelLoader
    {
        DateTime GetDateTime(int idx);
        Guid GetGuid(int idx);
        string GetString(int idx);
        double GetDouble(int idx);
        int GetInt(int idx);
        uint GetUint(int idx);
        bool GetBool(int idx);
        long GetLong(int idx);
        bool IsNull(int idx);
        int GetFieldCount();
    }
}
