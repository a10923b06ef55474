/*
 * Applies intrusion entity state to a map object view: an icon from a font icon or an input type,
 * a tint color from a state enum, a bypass flag and an alarm halo. Each setter first rejects a
 * null view through ViewIsInvalid, then parses its string argument. If the value cannot be parsed
 * or the view lacks the needed interface, the setter traces an error and returns. Nothing is
 * thrown back to the caller in these cases, and the view is left as it was.
 */
using Lantedor.Enums;
using Lantedor.Extensions;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.IntrusionDetection.Converters;
using Lantedor.Mobile.IntrusionDetection.Interfaces.Services;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Workspace.Components.Maps;
using Lantedor.Workspace.Components.Maps.Views;
using Lantedor.Workspace.RestWrappers.Enumerations;
using System;
using System.Linq;
using Xamarin.Forms;
using ApplicationExtensions = Lantedor.Mobile.Core.ApplicationExtensions;

namespace Lantedor.Mobile.IntrusionDetection.Services
{
    public class IntrusionEntityMapObjectViewUpdater : IIntrusionEntityMapObjectViewUpdater
    {
        private readonly IScFontIconService _scFontIconService;
        private readonly IntrusionInputDeviceTypeToIconConverter _inputDeviceIconConverter;

        /// <summary>
        /// When no color is found for a state whose StateColor Id equals this value, no error trace
        /// is written.
        /// </summary>
        private const int _unknownStateId = 0;
        public IntrusionEntityMapObjectViewUpdater(IScFontIconService scFontIconService)
        {
            _inputDeviceIconConverter = new IntrusionInputDeviceTypeToIconConverter();
            _scFontIconService = scFontIconService;
        }

        public void SetFontIcon(IMapObjectView view, Icons icon)
        {
            if (ViewIsInvalid(view))
                return;

            // Icons are rendered at size 96, the same size SetFontIconFromInputType uses.
            view.Icon = _scFontIconService.GetBufferedImage(icon, 96);
        }

        public void SetFontIconFromInputType(IMapObjectView view, string inputType)
        {
            if (ViewIsInvalid(view))
                return;

            // The converter created in the constructor turns the input type string into an icon.
            var icon = _inputDeviceIconConverter
                .Convert(inputType);

            view.Icon = _scFontIconService.GetBufferedImage(icon, 96);
        }
        
        public void SetTintColorFromStateId<T>(IMapObjectView view, string stateString) where T : Enum
        {
            if (ViewIsInvalid(view))
                return;

            // Enum.IsDefined with a string matches only declared member names, so a numeric string
            // such as "1" fails here and the view is not touched.
            if (!Enum.IsDefined(typeof(T), stateString))
            {
                ApplicationExtensions.
                    TraceLocal(Application.Current, nameof(IntrusionEntityMapObjectViewUpdater), "Error", $"Unable to get stateId {stateString} from {nameof(T)}");
                return;
            }

            var state = (T)Enum.Parse(typeof(T), stateString);
            // The state ID comes from the StateColorAttribute on the enum member, not from the
            // member's numeric value.
            int stateId = state.GetAttributeValue<StateColorAttribute, int>(attribute => attribute.Id);

            // StateColors belongs to the view's map object; without it there is nothing to match
            // against, so the tint is left unchanged.
            var availableColors = view?.MapObject?.StateColors;
            if (availableColors == null)
            {

                ApplicationExtensions.TraceLocal(
                    Application.Current, 
                    nameof(IntrusionEntityMapObjectViewUpdater),
                    "Error",
                    $"Unable to retrieve state colors for view",
                    $"ViewName: {view.Name}{Environment.NewLine}" +
                    $"stateString: {stateString}{Environment.NewLine}" +
                    $"stateString: {stateString}" +
                    $"{nameof(stateId)}: {stateId}");

                return;
            }

            // The first entry whose State equals the attribute's Id is used.
            var stateColor = availableColors
                .Where(stateColor => stateColor.State == stateId)
                .FirstOrDefault();

            Color? colorToSet = null;

            // Fallback: the attribute's DefaultColor is used if present; otherwise colorToSet
            // stays null and the override is cleared.
            if (stateColor == null)
            {
                string defaultColor = state.GetAttributeValue<StateColorAttribute, string>(attribute => attribute.DefaultColor);

                if (defaultColor != null)
                {
                    colorToSet = Color.FromHex(defaultColor);
                }

                // No error is traced for a polygon view whose map object lists no state colors at
                // all, or for the unknown state.
                bool iscontouringPolygonWithoutAlarmpanelWalls = availableColors.Any() == false && view is IPolygonMapObjectView;
                bool isUnknownState = stateId == _unknownStateId;

                // Example: stateId 3 with StateColors for 1 and 2 finds no match. The default
                // color, if any, is applied, and an error listing states 1 and 2 is traced.
                if (!iscontouringPolygonWithoutAlarmpanelWalls && !isUnknownState)
                {
                    ApplicationExtensions.TraceLocal(
                        Application.Current, 
                        nameof(IntrusionEntityMapObjectViewUpdater),
                        "Error",
                        $"Unable to find the state colors with id {stateId}.",
                        $"ViewName: {view.Name}{Environment.NewLine}" +
                        $"State String: {stateString}{Environment.NewLine}" +
                        $"Available States: {string.Join(", ", availableColors.Select(state => $"{state.State}-{state.Color}"))}{Environment.NewLine}" +
                        $"Default Color: {defaultColor}");
                }
            }
            else
            {
                colorToSet = Color.FromHex(stateColor.Color);
            }

            // Set on every path that reaches this point, including to null.
            view.OverridenTintColor = colorToSet;
        }

        public void SetBypassFromBypassState(IMapObjectView view, string bypassedState)
        {
            if (ViewIsInvalid(view))
                return;

            // Enum.TryParse accepts a member name or a numeric string and is case-sensitive by
            // default.
            if (!Enum.TryParse(bypassedState, out BypassStateId bypassState))
            {
                ApplicationExtensions.TraceLocal(Application.Current, 
                    nameof(IntrusionEntityMapObjectViewUpdater), 
                    "Error", 
                    $"Unable to parse bypassedState {bypassedState}");
                return;
            }

            var bypassableMapObjectView = view as IBypassableMapObjectView;
            if (bypassableMapObjectView == null)
            {
                ApplicationExtensions.TraceLocal(
                    Application.Current, 
                    nameof(IntrusionEntityMapObjectViewUpdater), 
                    "Error",
                    $"View {view.GetType()} does not extend {nameof(IBypassableMapObjectView)}");
                return;
            }

            // Only BypassStateId.Bypass marks the view bypassed; any other parsed value clears the
            // flag.
            bypassableMapObjectView.IsBypassed = bypassState == BypassStateId.Bypass;
        }

        public void SetAlarmHaloFromAlarmState(IMapObjectView view, string alarmState)
        {
            if (ViewIsInvalid(view))
                return;

            if (!Enum.TryParse(alarmState, out AlarmStateId alarmStateId))
            {
                ApplicationExtensions.TraceLocal(Application.Current, 
                    nameof(IntrusionEntityMapObjectViewUpdater), 
                    "Error",$"Unable to parse alarmState {alarmState}");
                
                return;
            }

            if (!(view is IHaloMapObjectView haloMapObjectView))
            {
                ApplicationExtensions.TraceLocal(Application.Current, 
                    nameof(IntrusionEntityMapObjectViewUpdater), 
                    "Error",$"View {view.GetType()} does not extend {nameof(IHaloMapObjectView)}");
                
                return;
            }

            // The halo shows only for AlarmStateId.Alarm and is hidden for any other parsed value.
            haloMapObjectView.HaloVisible = alarmStateId == AlarmStateId.Alarm;
        }

        /// <summary>
        /// Traces and returns true for null, letting each setter return early without throwing.
        /// </summary>
        private bool ViewIsInvalid(IMapObjectView view)
        {
            if (view == null)
            {
                ApplicationExtensions.TraceLocal(Application.Current, 
                    nameof(IntrusionEntityMapObjectViewUpdater), 
                    "Error","Null view was passed");
                return true;
            }

            return false;
        }
    }
}
