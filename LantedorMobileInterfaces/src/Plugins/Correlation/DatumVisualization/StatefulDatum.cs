/*
 * Follows one datum across its updates and maps the state value in its latest update to a display
 * behavior. The mapping goes through the type's StateManagement, whose States and StateBehaviors
 * lists are paired by index.
 */
using Lantedor.Plugins.Correlation.Enums;
using Lantedor.Plugins.Correlation.Models;

namespace Lantedor.Plugins.Correlation.DatumVisualization
{
    /// <summary>
    /// A datum followed over its updates; its behavior comes from the state its latest update
    /// holds in the type's state field.
    /// </summary>
    public class StatefulDatum
    {
        private readonly StateManagement _stateManagement;

        public CorrelatedDatum InitialDatum { get; }

        public StateBehavior Behavior { get; private set; }

        public StatefulDatum(CorrelatedDatum datum, StateManagement stateManagement)
        {
            InitialDatum = datum;
            _stateManagement = stateManagement;
            // Evaluated from the first datum, so Behavior is set before any later update.
            Update(datum);
        }

        public void Update(CorrelatedDatum datum)
        {
            var behavior = StateBehavior.None;
            var field = _stateManagement?.StateField;
            if (!string.IsNullOrEmpty(field) && datum.AdditionalParameters != null &&
                datum.AdditionalParameters.TryGetValue(field, out var state))
            {
                // A state missing from States, or without a behavior at its index, gives None. For
                // example, States [open, closed] with one behavior makes closed give None.
                var index = _stateManagement.States?.IndexOf(state) ?? -1;
                if (index >= 0 && index < (_stateManagement.StateBehaviors?.Count ?? 0))
                {
                    behavior = _stateManagement.StateBehaviors[index];
                }
            }

            Behavior = behavior;
        }
    }
}
