using Lantedor;


namespace Lantedor
{
    /// <summary>
    /// Represents the displaying behavior of an output (eg light or siren) associated with an ALPR unit.
    /// </summary>
    public sealed class OutputBehavior
    {
        /// <summary>
        /// Gets or sets the id of the output behavior.
        /// </summary>
        [System.Xml.Serialization.XmlElement("OutputBehaviorId")] public System.Guid OutputBehaviorId { get; set; }

        /// <summary>
        /// Gets or sets the name of the output behavior.
        /// </summary>
        [System.Xml.Serialization.XmlElement("Name")] public string Name { get; set; }
    }
}
