/*
 * Picks the data template for a field row from the field's FieldType, using the template
 * properties set on the selector. Items that are not a FieldValue, and field types with no case
 * below, fall back to DefaultTemplate.
 */
using Lantedor.Mobile.Interfaces.Data;

using Xamarin.Forms;

namespace Lantedor.Mobile.Correlation.Components.Widgets
{
	internal sealed class FieldDataTemplateSelector : DataTemplateSelector
	{
		public DataTemplate DefaultTemplate { get; set; }

		public DataTemplate BarcodeTemplate { get; set; }

		public DataTemplate ClipboardTemplate { get; set; }

		public DataTemplate EntityTemplate { get; set; }

		public DataTemplate ImageTemplate { get; set; }

		public DataTemplate LinkTemplate { get; set; }

		public DataTemplate SoundPlayerTemplate { get; set; }

		protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
		{
			if (item is FieldValue field)
			{
				// If a matching template property was never set, null is returned for that field.
				switch (field.FieldType)
				{
					case Plugins.Correlation.DatumVisualization.FieldType.Image:
						return ImageTemplate;
					case Plugins.Correlation.DatumVisualization.FieldType.Link:
						return LinkTemplate;
					case Plugins.Correlation.DatumVisualization.FieldType.Clipboard:
						return ClipboardTemplate;
					case Plugins.Correlation.DatumVisualization.FieldType.Entity:
						return EntityTemplate;
					case Plugins.Correlation.DatumVisualization.FieldType.Sound:
						return SoundPlayerTemplate;
					case Plugins.Correlation.DatumVisualization.FieldType.Barcode:
						return BarcodeTemplate;
					default:
						break;
				}
			}

			return DefaultTemplate;
		}
	}
}
