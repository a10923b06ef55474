using Lantedor.Plugins.Correlation.Models;
using Xamarin.Forms;

namespace Lantedor.Mobile.Interfaces.Data
{
    /// <summary>
    /// Represents a generic datum container interface.
    /// </summary>
    public interface IDatumViewModel
    {
        /// <summary>
        /// The datum content related to this ViewModel.
        /// </summary>
        CorrelatedDatum Datum { get; }

        /// <summary>
        /// The datum description.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// The datum icon.
        /// </summary>
        ImageSource Icon { get; }

        /// <summary>
        /// The datum title.
        /// </summary>
        string Title { get; }

        /// <summary>
        /// The datum fields values.
        /// </summary>
        System.Collections.Generic.IList<FieldValue> Values { get; }
    }
}
