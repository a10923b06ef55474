namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using Lantedor.Sdk.Rest.Client.Helpers;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// The rule translation object.
    /// </summary>
    public interface IRuleTranslation : IFieldObject
    {
        /// <summary>
        /// Gets or sets the from.
        /// </summary>
        string From { get; set; }

        /// <summary>
        /// Gets or sets to.
        /// </summary>
        string To { get; set; }
    }
}
