/*
 * Holds the settings of a map layer: id, title, url, token, z index, opacity, display and check
 * state, refresh settings, and nested sublayers with a parent layer id.
 */
using Lantedor.Sdk.Rest.Client.Helpers;
using System;
using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface ICustomMapLayer : IFieldObject
    {
        ICustomRefreshableLayer RefreshableLayer { get; set; }
        bool IsInDesignMode { get; set; }
        /// <summary>
        /// The refresh rate appears twice, as a string here and as a TimeSpan in RefreshRateTs; the
        /// interface does not tie the two together.
        /// </summary>
        string RefreshRate { get; set; }
        TimeSpan RefreshRateTs { get; set; }
        bool IsRefreshingLayer { get; set; }
        string Url { get; set; }
        int ZIndex { get; set; }
        bool IsPartialChecked { get; set; }
        int Opacity { get; set; }
        IList<ICustomVisibleLayer> SubLayers { get; set; }
        string ParentLayerId { get; set; }
        bool IsDisplayed { get; set; }
        string Id { get; set; }
        string Title { get; set; }
        string Token { get; set; }
    }
}
