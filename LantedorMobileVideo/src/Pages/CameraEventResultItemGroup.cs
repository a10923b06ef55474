using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;

using Xamarin.Forms.Internals;

namespace Lantedor.Mobile.Video.Pages
{
    /// <summary>
    /// Represents a group of <see cref="CameraEventResultItem" />.
    /// </summary>
    [DebuggerDisplay("{Header.ToString}")]
    public sealed class CameraEventResultItemGroup : ObservableCollection<CameraEventResultItem>
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="CameraEventResultItemGroup" /> class.
        /// </summary>
        /// <param name="header">The header.</param>
        public CameraEventResultItemGroup(DateTime header, IEnumerable<CameraEventResultItem> items = null)
        {
            Header = header;
            // The items are added one by one in the given order, and each raises a collection
            // change. A null items argument leaves the group empty.
            items?.ForEach(Add);
        }
        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets or sets the header.
        /// </summary>
        /// <value>
        /// The header.
        /// </value>
        public DateTime Header { get; set; }
        #endregion Properties
    }
}
