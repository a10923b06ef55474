/*
 * Serializes a device map object as a "Device" XML element. Each output behavior is written as its
 * own "OutputBehaviors" element, with no wrapping element.
 */
namespace Lantedor.Mobile.IntrusionDetection.Maps.Xml
{
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using Lantedor.Workspace.Components.Maps.Xml;

    [XmlRoot("Device")]
    public sealed class XmlDeviceMapObject : XmlMapObject
    {
        /// <summary>
        /// Gets or sets the output behaviors.
        /// </summary>
        [XmlElement("OutputBehaviors")]
        public List<OutputBehavior> OutputBehaviors { get; set; }
    }
}
