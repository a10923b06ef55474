namespace Lantedor.Mobile.MissionControl.Models
{
    using System;

    /// <summary>
    /// Represents a Mission Control procedure step option.
    /// </summary>
    public class ProcedureStepOption
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProcedureStepOption"/> class.
        /// </summary>
        /// <param name="id">The step id.</param>
        /// <param name="name">The name.</param>
        public ProcedureStepOption(Guid id, string name)
        {
            // Despite the parameter documentation, this id belongs to the option and is what gets
            // sent as the chosen OptionId.
            Id = id;
            Name = name;
        }

        /// <summary>
        /// Gets the step id.
        /// </summary>
        public Guid Id { get; }

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name { get; }
    }
}
