using Xamarin.Forms.Internals;

namespace Lantedor.Mobile.AutoVu.Pages
{
    /// <summary>
    /// A time section in a grouped list of plate results, headed by its time.
    /// </summary>
    public sealed class PlateResultItemGroup : System.Collections.ObjectModel.ObservableCollection<PlateResultItem>
    {
        /// <summary>
        /// Setup with the time filter sections data
        /// </summary>
        public System.DateTime Header { get; set; }

        /// <summary>
        /// Setup with the time filter sections data
        /// </summary>
        public PlateResultItemGroup(System.DateTime header, System.Collections.Generic.IEnumerable<PlateResultItem> items = null)
        {
            Header = header;

            // A null item sequence gives an empty group.
            if (items == null) return;

            // Items are added one at a time, so each addition raises its own collection change
            // event.
            EnumerableExtensions.ForEach(items, Add);
        }
    }
}
