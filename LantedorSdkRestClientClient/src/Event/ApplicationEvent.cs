/*
 * Adds an application name to the routable event fields; InitializeAllFields sets the base
 * defaults first and then starts the name as an empty string.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;

namespace Lantedor.Sdk.Rest.Client.Client.Event
{
    public class ApplicationEvent : RoutableEvent, IApplicationEvent
    {
        [Field("ApplicationName")]
        public string ApplicationName
        {
            get => GetField(); set => SetField(value);
        }

        public override void InitializeAllFields()
        {
            base.InitializeAllFields();
            SetField("ApplicationName", "");
        }
    }
}
