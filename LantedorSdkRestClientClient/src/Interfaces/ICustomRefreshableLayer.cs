/*
 * A layer loaded from a url that records its refresh interval, whether it is refreshing, its last
 * refresh time and a design mode flag.
 */
using Lantedor.Sdk.Rest.Client.Helpers;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface ICustomRefreshableLayer : IFieldObject
    {
        string Url { get; set; }
        TimeSpan RefreshRate { get; set; }
        bool IsLayerRefreshing { get; set; }
        DateTime LastRefreshTime { get; set; }
        bool IsInDesignMode { get; set; }
    }
}
