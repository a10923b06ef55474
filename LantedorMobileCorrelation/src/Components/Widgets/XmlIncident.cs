/*
 * Maps incident XML whose root element is Incident into an object holding event entity ids,
 * formatted text and a source id. Deserialize is the only entry point. It returns null for null or
 * empty input and for any failure while parsing.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Lantedor.Mobile.Correlation.Components.Widgets
{
    [Serializable]
    [XmlRoot("Incident")]
    public sealed class XmlIncident
    {
        /// <summary>
        /// With no wrapper element, each Guid is its own element; for example, two ids appear as
        /// two sibling EventEntities elements.
        /// </summary>
        [XmlElement("EventEntities")]
        public Collection<Guid> EventEntities { get; set; }

        [XmlElement("FormattedText")]
        public string FormattedText { get; set; }

        [XmlElement("Source")]
        public Guid Source { get; set; }

        public XmlIncident()
        {
        }

        public static XmlIncident Deserialize(string xml)
        {
            XmlIncident incidentXml = null;
            if (!string.IsNullOrEmpty(xml))
            {
                var serializer = new XmlSerializer(typeof(XmlIncident));
                try
                {
                    using (var stringReader = new StringReader(xml))
                    using (var xmlReader = XmlReader.Create(stringReader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                    {
                        incidentXml = serializer.Deserialize(xmlReader) as XmlIncident;
                    }
                }
                catch (Exception)
                {
                }
            }

            return incidentXml;
        }
    }
}
