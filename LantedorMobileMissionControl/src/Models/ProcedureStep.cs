namespace Lantedor.Mobile.MissionControl.Models
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Represents a Mission Control procedure step.
    /// </summary>
    public class ProcedureStep
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProcedureStep"/> class.
        /// </summary>
        /// <param name="id">The step id.</param>
        /// <param name="name">The name.</param>
        /// <param name="instructions">The instructions.</param>
        /// <param name="options">The options.</param>
        /// <param name="isSkippable">Whether the procedure is skippable or not.</param>
        /// <param name="isCommentRequired">Whether or not the step comment is required.</param>
        /// <param name="isFirstStep">Whether or not the step is the first step.</param>
        public ProcedureStep(Guid id, string name, string instructions, IReadOnlyCollection<ProcedureStepOption> options, bool isSkippable, bool isCommentRequired, bool isFirstStep = false)
        {
            // Options is stored as given without a copy, so it can be null.
            Id = id;
            Name = name;
            Instructions = instructions;
            // Step options can carry the fixed ids in ProcedureChoiceGuids for Done, Yes and No.
            Options = options;
            // IsSkippable says whether the step can be skipped without choosing an option.
            IsSkippable = isSkippable;
            // When IsCommentRequired is set, an answer to this step has to include a comment.
            IsCommentRequired = isCommentRequired;
            // IsFirstStep is false unless the caller passes true, because the parameter is
            // optional.
            IsFirstStep = isFirstStep;
        }

        /// <summary>
        /// Gets the step id.
        /// </summary>
        public Guid Id { get; }

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets the instructions.
        /// </summary>
        public string Instructions { get; }

        /// <summary>
        /// Gets the options.
        /// </summary>
        public IReadOnlyCollection<ProcedureStepOption> Options { get; }

        /// <summary>
        /// Gets a value indicating whether the procedure can be skipped or not.
        /// </summary>
        public bool IsSkippable { get; }

        /// <summary>
        /// Gets a value indicating whether or not the step comment is required.
        /// </summary>
        public bool IsCommentRequired { get; }

        /// <summary>
        /// Gets a value indicating whether the step is the first step in the procedure or not.
        /// </summary>
        public bool IsFirstStep { get; }
    }
}
