/*
 * Contract for setting how a map object view looks: its font icon, given directly or taken from an
 * input type string, its tint from a state string for an enum type T, its bypass mark and its
 * alarm halo.
 */
using Lantedor.Enums;
using Lantedor.Workspace.Components.Maps;
using System;

namespace Lantedor.Mobile.IntrusionDetection.Interfaces.Services
{
    public interface IIntrusionEntityMapObjectViewUpdater
    {
        void SetFontIcon(IMapObjectView view, Icons icon);

        void SetFontIconFromInputType(IMapObjectView view, string inputType);

        void SetTintColorFromStateId<T>(IMapObjectView view, string state) where T : Enum;

        void SetBypassFromBypassState(IMapObjectView view, string bypassedState);

        void SetAlarmHaloFromAlarmState(IMapObjectView view, string alarmState);
    }
}
