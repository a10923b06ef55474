/*
 * Chooses a row template by item type: alert items get the alarm template, SDK events get the
 * event template, and anything else gets the default. Templates are assigned through the public
 * properties.
 */
using Xamarin.Forms;

using Lantedor.Mobile.Windows.Controls.Data;
using Lantedor.Sdk.Rest.Client.Client.Event;

namespace Lantedor.Mobile.Windows.Controls.DataTemplates
{
    public sealed class EventDataTemplateSelector : DataTemplateSelector
    {
        #region Public Properties

        public DataTemplate AlarmTemplate { get; set; }

        public DataTemplate EventTemplate { get; set; }

        public DataTemplate DefaultTemplate { get; set; }

        #endregion

        #region Protected Methods

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Any template left unset makes its matching items get a null template.
            if (item is AlertItem)
                return AlarmTemplate;

            if (item is EventBase)
                return EventTemplate;

            return DefaultTemplate;
        }

        #endregion
    }
}
