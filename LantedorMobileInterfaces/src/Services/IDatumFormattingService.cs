using System.Collections.Generic;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Plugins.Correlation.DatumVisualization;
using Lantedor.Plugins.Correlation.Models;

namespace Lantedor.Mobile.Interfaces.Services
{
    /// <summary>
    /// Turns correlated datums into the icons, letters, text and map views used on screen.
    /// </summary>
    public interface IDatumFormattingService
    {
        /// <summary>
        /// Creates appropriate map object views for the specified items
        /// </summary>
        /// <remarks>
        /// UDT entities are ignored
        /// </remarks>
        /// <param name="datums">The datums to use</param>
        /// <returns>The map object views that will display the specified correlated datums</returns>
        IList<object> BuildMapObjectViews(IList<CorrelatedDatum> datums);

        /// <summary>
        /// Retrieves the <see cref="DatumIcon"/> of the given datum
        /// </summary>
        /// <param name="datum">The datum to use</param>
        /// <returns>The icon of the specified datum</returns>
        DatumIcon GetIcon(CorrelatedDatum datum);
        
        /// <summary>
        /// Retrieves the letter of the given datum
        /// </summary>
        /// <param name="datum">The datum to use</param>
        /// <returns>The letter of the specified datum</returns>
        string GetLetter(CorrelatedDatum datum);

        (FieldValue title, FieldValue description) GetDetails(CorrelatedDatum datum);

        (FieldValue title, FieldValue description, List<FieldValue> fields) GetViewForDatum(CorrelatedDatum datum);
    }
}
