/*
 * Names every PTZ command type as a string constant and gathers all of them in Values. They cover
 * zoom, pan-tilt, iris and focus start and stop pairs, preset, pattern and tour control,
 * positioning, on-screen menu navigation, and playback-style commands such as Play, Pause and
 * Rewind. Values keeps declaration order, so its first entry is InvalidCommand and its last is
 * LastCommand. A command name alone carries no argument, such as which preset or position it
 * targets.
 */
using System;
using System.Collections.Generic;


namespace Lantedor.Sdk.Rest.Client.Client.Enumerations
{
    public class PtzCommandType
    {
		/// <summary>
		/// InvalidCommand is listed in Values like every other name, so a membership test against
		/// Values accepts it as readily as it accepts StartZoom.
		/// </summary>
		public const String InvalidCommand = "InvalidCommand";
		/// <summary>
		/// Every name that starts with Start has a Stop counterpart declared here, from StartZoom
		/// and StopZoom down to StartPresetTour and StopPresetTour.
		/// </summary>
		public const String StartZoom = "StartZoom";
		public const String StopZoom = "StopZoom";
		public const String StartPanTilt = "StartPanTilt";
		public const String StopPanTilt = "StopPanTilt";
		public const String GoToPreset = "GoToPreset";
		public const String SetPreset = "SetPreset";
		public const String ClearPreset = "ClearPreset";
		public const String StartIris = "StartIris";
		public const String StopIris = "StopIris";
		public const String StartFocus = "StartFocus";
		public const String StopFocus = "StopFocus";
		public const String SetAuxiliary = "SetAuxiliary";
		public const String ClearAuxiliary = "ClearAuxiliary";
		public const String StartPattern = "StartPattern";
		public const String StopPattern = "StopPattern";
		public const String RunPattern = "RunPattern";
		public const String ClearPattern = "ClearPattern";
		public const String Flip = "Flip";
		public const String Enter = "Enter";
		public const String Home = "Home";
		public const String MenuOn = "MenuOn";
		public const String MenuOff = "MenuOff";
		public const String MenuUp = "MenuUp";
		public const String MenuDown = "MenuDown";
		public const String MenuLeft = "MenuLeft";
		public const String MenuRight = "MenuRight";
		public const String MenuNext = "MenuNext";
		public const String MenuPrevious = "MenuPrevious";
		public const String MenuStop = "MenuStop";
		public const String MenuCancel = "MenuCancel";
		public const String MenuTextMode = "MenuTextMode";
		public const String SpecificCommand = "SpecificCommand";
		public const String Vcr = "Vcr";
		public const String Eject = "Eject";
		/// <summary>
		/// Stop on its own is a separate name from StopZoom, StopPanTilt and the other
		/// Stop-prefixed commands. Exact string equality keeps them apart, but a prefix match on
		/// Stop would not.
		/// </summary>
		public const String Stop = "Stop";
		public const String Record = "Record";
		public const String Pause = "Pause";
		public const String Play = "Play";
		public const String Rewind = "Rewind";
		public const String Fastfoward = "Fastfoward";
		public const String NextFrame = "NextFrame";
		public const String PrevKeyFrame = "PrevKeyFrame";
		public const String GoToPosition = "GoToPosition";
		public const String RunTour = "RunTour";
		public const String RunSequence = "RunSequence";
		public const String SetPositionZero = "SetPositionZero";
		public const String GoToAbsolutePosition = "GoToAbsolutePosition";
		public const String GoToRelativePosition = "GoToRelativePosition";
		public const String GetPosition = "GetPosition";
		/// <summary>
		/// The eight names from MenuUpUp through MenuRightDown pair each menu direction with an Up
		/// or Down suffix, and they are distinct from the plain MenuUp, MenuDown, MenuLeft and
		/// MenuRight declared earlier.
		/// </summary>
		public const String MenuUpUp = "MenuUpUp";
		public const String MenuDownUp = "MenuDownUp";
		public const String MenuLeftUp = "MenuLeftUp";
		public const String MenuRightUp = "MenuRightUp";
		public const String MenuUpDown = "MenuUpDown";
		public const String MenuDownDown = "MenuDownDown";
		public const String MenuLeftDown = "MenuLeftDown";
		public const String MenuRightDown = "MenuRightDown";
		public const String Alarm = "Alarm";
		public const String Sequence = "Sequence";
		/// <summary>
		/// Clear, Set and First are short generic names that match only their own exact text, not
		/// ClearPreset, SetPreset or other longer names.
		/// </summary>
		public const String Clear = "Clear";
		public const String Set = "Set";
		public const String First = "First";
		public const String MenuBank = "MenuBank";
		public const String MenuStart = "MenuStart";
		public const String MenuNumber = "MenuNumber";
		public const String MenuExit = "MenuExit";
		public const String MenuScrollLeft = "MenuScrollLeft";
		public const String MenuScrollRight = "MenuScrollRight";
		public const String MenuScrollUp = "MenuScrollUp";
		public const String MenuScrollDown = "MenuScrollDown";
		public const String Lock = "Lock";
		public const String OverrideLock = "OverrideLock";
		public const String GoToNormalizedPosition = "GoToNormalizedPosition";
		public const String GoToImagePosition = "GoToImagePosition";
		public const String StartPresetTour = "StartPresetTour";
		public const String StopPresetTour = "StopPresetTour";
		public const String LastCommand = "LastCommand";
		public PtzCommandType() {}

		/// <summary>
		/// This list is built once at type initialization from the constants above, in the same
		/// order, so an index into it follows declaration order. Inserting a new constant in the
		/// middle shifts the index of every later name.
		/// </summary>
		public static List<String> Values { get; private set; } = new List<String>
		{
			InvalidCommand,
			StartZoom,
			StopZoom,
			StartPanTilt,
			StopPanTilt,
			GoToPreset,
			SetPreset,
			ClearPreset,
			StartIris,
			StopIris,
			StartFocus,
			StopFocus,
			SetAuxiliary,
			ClearAuxiliary,
			StartPattern,
			StopPattern,
			RunPattern,
			ClearPattern,
			Flip,
			Enter,
			Home,
			MenuOn,
			MenuOff,
			MenuUp,
			MenuDown,
			MenuLeft,
			MenuRight,
			MenuNext,
			MenuPrevious,
			MenuStop,
			MenuCancel,
			MenuTextMode,
			SpecificCommand,
			Vcr,
			Eject,
			Stop,
			Record,
			Pause,
			Play,
			Rewind,
			Fastfoward,
			NextFrame,
			PrevKeyFrame,
			GoToPosition,
			RunTour,
			RunSequence,
			SetPositionZero,
			GoToAbsolutePosition,
			GoToRelativePosition,
			GetPosition,
			MenuUpUp,
			MenuDownUp,
			MenuLeftUp,
			MenuRightUp,
			MenuUpDown,
			MenuDownDown,
			MenuLeftDown,
			MenuRightDown,
			Alarm,
			Sequence,
			Clear,
			Set,
			First,
			MenuBank,
			MenuStart,
			MenuNumber,
			MenuExit,
			MenuScrollLeft,
			MenuScrollRight,
			MenuScrollUp,
			MenuScrollDown,
			Lock,
			OverrideLock,
			GoToNormalizedPosition,
			GoToImagePosition,
			StartPresetTour,
			StopPresetTour,
			LastCommand,
		};

	}
}
