/*
 * A report instance result describing one macro instance: instance, macro and instigator Guids, a
 * start time, an app domain name, a permission set and a telnet port.
 */
using Lantedor.Sdk.Rest.Client.Client.Reports;
using System;
using Lantedor.Sdk.Rest.Client.Attributes;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    [GeneratedInterface(ClassBase = typeof(ReportInstanceResult))]
    public interface IMacroInstance : IReportInstanceResult
    {
        #region Properties 
        Guid Instance { get; set; }

        Guid Guid { get; set; }

        Guid Instigator { get; set; }

        DateTime StartTime { get; set; }

        string AppDomainName { get; set; }

        string PermissionSet { get; set; }

        /// <summary>
        /// TelnetPort is a UInt16, so it holds values from 0 to 65535.
        /// </summary>
        UInt16 TelnetPort { get; set; }
        #endregion
    }
}
