using System;
using System.Collections.Generic;
using Lantedor.Plugins.Correlation.Enums;

namespace Lantedor.Plugins.Correlation.DatumVisualization
{
    /// <summary>
    /// The states of one datum type: the field holding the state, its values paired by index
    /// with their behaviors, and how long a datum stays shown.
    /// </summary>
    public class StateManagement
    {
        public string StateField { get; set; }

        public List<string> States { get; set; } = new List<string>();

        public List<StateBehavior> StateBehaviors { get; set; } = new List<StateBehavior>();

        public TimeSpan? Timeout { get; set; }
    }
}
