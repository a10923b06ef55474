namespace Lantedor.Mobile.MissionControl.Models.Commands
{
    using System;

    using Lantedor.Mobile.MissionControl.Enums;

    using Newtonsoft.Json;

    /// <summary>
    /// Describes a command that represents the answering of a procedure step.
    /// </summary>
    public class AnswerProcedureStepCommand : SpecificIncidentCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AnswerProcedureStepCommand"/> class.
        /// </summary>
        /// <param name="incidentId">The id of the incident on which to take action.</param>
        /// <param name="actionType">The type of action to take on the currently active procedure step.</param>
        /// <param name="optionId">
        /// If the taken action selected an option <see cref="ProcedureStepActionType.Answer"/>, this represents the Id of the
        /// chosen option.
        /// </param>
        /// <param name="comment">An optional comment containing further information on the taken action.</param>
        public AnswerProcedureStepCommand(
            Guid incidentId,
            ProcedureStepActionType actionType,
            Guid optionId,
            string comment)
            : base(incidentId)
        {
            // ActionType says what was done with the step; OptionId is only meaningful when the
            // action is Answer.
            this.ActionType = actionType;
            // OptionId is not nullable, so when no option was chosen the caller has to pass
            // Guid.Empty.
            this.OptionId = optionId;
            // A null comment is still written out as null, because this property has no null
            // handling set.
            this.Comment = comment;
        }

        /// <inheritdoc/>
        public override MCCommandType Type => MCCommandType.AnswerProcedureStep;

        /// <summary>
        /// Gets the type of action.
        /// </summary>
        public ProcedureStepActionType ActionType { get; }

        /// <summary>
        /// Gets the chosen option Id if <see cref="ActionType"/> equals <see cref="ProcedureStepActionType.Answer"/>.
        /// </summary>
        public Guid OptionId { get; }

        /// <summary>
        /// Gets the optional comment, which may be null.
        /// </summary>
        public string Comment { get; }
    }
}
