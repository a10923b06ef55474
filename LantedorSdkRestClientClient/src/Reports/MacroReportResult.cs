/*
 * Parses a macro report reply into MacroInstance objects. Constructing from a JObject runs the
 * base Load, which calls ParseSpecificResponse here to fill MacroInstances. GetResults then
 * exposes them through the common interface.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Lantedor.Sdk.Rest.Client.Client.Reports
{
    public class MacroReportResult : ReportResult, IMacroReportResult
    {
        public List<IMacroInstance> MacroInstances { get; private set; }

        public MacroReportResult()
        {
        }

        public MacroReportResult(JObject obj) : base(obj)
        {
        }

        public override IList<IReportInstanceResult> GetResults()
        {
            // MacroInstances is null until parsing has run, so calling this on an instance made
            // with the parameterless constructor throws ArgumentNullException.
            return MacroInstances.Cast<IReportInstanceResult>().ToList();
        }

        protected override void ParseSpecificResponse(JObject body)
        {
            List<List<JToken>> table = GetRows(body);
            MacroInstances = new List<IMacroInstance>();
            foreach (List<JToken> row in table)
            {
                // Cells are taken by position 0 to 6, so the reply must list its columns in this
                // order and every row needs at least seven cells; cell 6 is converted to the
                // unsigned 16-bit TelnetPort.
                MacroInstance instance = new MacroInstance
                {
                    Instance = row[0].ToSafeValue<Guid>(),
                    Guid = row[1].ToSafeValue<Guid>(),
                    Instigator = row[2].ToSafeValue<Guid>(),
                    StartTime = row[3].ToSafeValue<DateTime>(),
                    AppDomainName = row[4].ToSafeValue<string>(),
                    PermissionSet = row[5].ToSafeValue<string>(),
                    TelnetPort = row[6].ToSafeValue<ushort>()
                };
                MacroInstances.Add(instance);
            }
        }

        public class MacroInstance : ReportInstanceResult, IMacroInstance
        {
            public Guid Instance { get; set; }
            public Guid Guid { get; set; }
            public Guid Instigator { get; set; }
            public DateTime StartTime { get; set; }
            public string AppDomainName { get; set; }
            public string PermissionSet { get; set; }
            public ushort TelnetPort { get; set; }
        }
    }
}
