namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using Lantedor.Sdk.Rest.Client.Helpers;
    using Newtonsoft.Json.Linq;
    using System.Collections.Generic;

    /// <summary>
    /// Rule attribute object.
    /// </summary>
    public interface IRuleAttribute : IFieldObject
    {
        /// <summary>
        /// Gets or sets a value indicating whether this instance is mandatory.
        /// </summary>
        bool IsMandatory { get; set; }

        /// <summary>
        /// Gets or sets the key.
        /// </summary>
        string Key { get; set; }

        /// <summary>
        /// Gets or sets the default value.
        /// </summary>
        string DefaultValue { get; set; }

        /// <summary>
        /// Gets or sets the length.
        /// </summary>
        int Length { get; set; }

        /// <summary>
        /// Gets or sets the start.
        /// </summary>
        int Start { get; set; }

        /// <summary>
        /// Gets or sets the date format.
        /// </summary>
        string DateFormat { get; set; }

        /// <summary>
        /// Gets or sets the translations.
        /// </summary>
        IList<IRuleTranslation> Translations { get; set; }
    }
}
