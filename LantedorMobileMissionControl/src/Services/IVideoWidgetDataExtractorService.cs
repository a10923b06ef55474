/*
 * Interface for extracting video widget data from a list of items, using a seek time.
 */
using Lantedor.Mobile.Interfaces.Data;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Lantedor.Mobile.MissionControl.Services
{
    /// <summary>
    /// Extract video information from items.
    /// </summary>
    public interface IVideoWidgetDataExtractorService
    {
        /// <summary>
        /// Items are typed as plain objects, so callers can pass any mix of item types.
        /// </summary>
        Task<IList<VideoWidgetData>> ExtractVideosAsync(IList<object> items, DateTime seekTime);
    }
}
