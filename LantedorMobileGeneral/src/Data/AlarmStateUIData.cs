/*
 * Applies one fixed tint color, chosen at construction, to every map object view it is given by
 * setting that view's OverridenTintColor; a null color is assigned as is.
 */
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Workspace.Components.Maps;
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Workspace.Events;
using System.Collections.Generic;
using Xamarin.Forms;
using Generic = System.Collections.Generic;

namespace Lantedor.Mobile.General.Data
{
    internal sealed class AlarmStateUIData : IStateUiData
    {
        private readonly Color? _color;

        public AlarmStateUIData(Color? color)
        {
            _color = color;
        }

        public void ApplyToAffectedViews(Generic.IEnumerable<IMapObjectView> views)
        {
            views.ForEach(view => view.OverridenTintColor = _color);
        }
    }
}
