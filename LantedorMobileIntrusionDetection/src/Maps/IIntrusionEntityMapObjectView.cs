using Lantedor.Enums;
using Lantedor.Mobile.IntrusionDetection.Interfaces.Services;
using Lantedor.Mobile.Interfaces.Maps;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Workspace.Components.Maps;
using Lantedor.Workspace.Components.Maps.Views;
using Lantedor.Workspace.RestWrappers.Enumerations;
using System;

namespace Lantedor.Mobile.IntrusionDetection.Maps
{
	/// <summary>
	/// Maps IIntrusionMapObject to an IMapObjectView.
	/// </summary>
	internal interface IIntrusionEntityMapObjectView
	{
		/// <summary>
		/// Implementation for polygon entity map object
		/// </summary>
		private class IntrusionPolygonMapObjectView : PolygonMapObjectView, IIntrusionEntityMapObjectView
		{
			/// <summary>
			/// Initializes a new instance of the <see cref="IntrusionPolygonMapObjectView" /> class.
			/// </summary>
			/// <param name="mapService">The map service.</param>
			/// <param name="mapObject">The map object.</param>
			public IntrusionPolygonMapObjectView(IMapService mapService, IPolygonMapObject mapObject, IIntrusionAreaEntity area, IIntrusionEntityMapObjectViewUpdater viewUpdater
			)
				: base(mapService, mapObject)
			{
				// Same precedence as the area UI data: alarm state tints when not NotInAlarm,
				// otherwise arming state; keep both in step.
				if (area.AlarmState != AlarmStateId.NotInAlarm.ToString())
				{
					viewUpdater.SetTintColorFromStateId<AlarmStateId>(this, area.AlarmState);
				}
				else
				{
					viewUpdater.SetTintColorFromStateId<ArmingStateId>(this, area.ArmingState);
				}
			}
		}

		/// <summary>
		/// Implementation for device map object.
		/// </summary>
		/// <seealso cref="EntityMapObjectViewBase" />
		private class IntrusionInputDeviceEntityMapObjectView : EntityMapObjectViewBase<IEntityMapObject>, IIntrusionEntityMapObjectView, IHaloMapObjectView, IBypassableMapObjectView
		{
			private bool _haloVisible;
			private bool _isBypassed;

			public bool HaloVisible
			{
				get => _haloVisible;
				set
				{
					// Raises OnUpdated only on a real change, so repeated identical state updates
					// do not trigger redraws.
					if (_haloVisible != value)
					{
						_haloVisible = value;
						OnUpdated();
					}
				}
			}

			public bool IsBypassed
			{
				get => _isBypassed;
				set
				{
					if (_isBypassed != value)
					{
						_isBypassed = value;
						OnUpdated();
					}
				}
			}

			public IntrusionInputDeviceEntityMapObjectView(
				IMapService mapService,
				IEntityMapObject entityMapObject,
				IIntrusionInputDeviceEntity inputDevice,
				IIntrusionEntityMapObjectViewUpdater viewUpdater)
				: base(mapService, entityMapObject)
			{
				// Initial state is applied in full at construction; later changes arrive through
				// the UI data classes.
				viewUpdater.SetFontIconFromInputType(this, inputDevice.InputType);
				viewUpdater.SetTintColorFromStateId<InputStateId>(this, inputDevice.InputState);
				viewUpdater.SetAlarmHaloFromAlarmState(this, inputDevice.AlarmState);
				viewUpdater.SetBypassFromBypassState(this, inputDevice.BypassedState);
			}
		}

		/// <summary>
		/// Implementation for output device map object.
		/// </summary>
		/// <seealso cref="EntityMapObjectViewBase" />
		private class IntrusionOutputDeviceEntityMapObjectView : EntityMapObjectViewBase<IEntityMapObject>, IIntrusionEntityMapObjectView
		{
			public IntrusionOutputDeviceEntityMapObjectView(
				IMapService mapService,
				IEntityMapObject entityMapObject,
				IOutputDeviceEntity outputDevice,
				IIntrusionEntityMapObjectViewUpdater viewUpdater)
				: base(mapService, entityMapObject)
			{
				// Output devices use a fixed icon rather than one derived from a device type.
				viewUpdater.SetFontIcon(this, Icons.IO1);
				viewUpdater.SetTintColorFromStateId<OutputStateId>(this, outputDevice.OutputState);
			}
		}

		/// <summary>
		/// Implementation for intrusion area map object
		/// </summary>
		/// <seealso cref="EntityMapObjectViewBase" />
		private class IntrusionAreaEntityMapObjectView : EntityMapObjectViewBase<IEntityMapObject>, IIntrusionEntityMapObjectView
		{
			public IntrusionAreaEntityMapObjectView(IMapService mapService, IEntityMapObject entityMapObject, IIntrusionAreaEntity area, IIntrusionEntityMapObjectViewUpdater viewUpdater)
				: base(mapService, entityMapObject)
			{
				if (area.AlarmState != AlarmStateId.NotInAlarm.ToString())
				{
					viewUpdater.SetTintColorFromStateId<AlarmStateId>(this, area.AlarmState);
				}
				else
				{
					viewUpdater.SetTintColorFromStateId<ArmingStateId>(this, area.ArmingState);
				}
			}
		}

		/// <summary>
		/// Factory used to create map object views.
		/// </summary>
		public class Factory
		{
			private readonly IIntrusionEntityMapObjectViewUpdater _viewUpdater;

			/// <summary>
			/// Initializes a new instance of the <see cref="Factory"/> class.
			/// </summary>
			/// <param name="viewUpdater">Entity map view updater.</param>
			public Factory(IIntrusionEntityMapObjectViewUpdater viewUpdater)
			{
				_viewUpdater = viewUpdater;
			}

			/// <summary>
			/// Creates map object view for specified entity and map object.
			/// </summary>
			/// <param name="mapService">The map service.</param>
			/// <param name="entityMapObject">The entity map object.</param>
			/// <param name="entity">The entity.</param>
			/// <returns>
			/// A map object view for specified entity the map object
			/// </returns>
			public IMapObjectView CreateViewFor(IMapService mapService, IEntityMapObject entityMapObject, IEntity entity)
			{
				// Areas drawn as polygons get a polygon view; any other map object shape falls
				// back to the generic area view.
				if (entity is IIntrusionAreaEntity area)
				{
					if (entityMapObject is IPolygonMapObject mapObject)
					{
						return new IntrusionPolygonMapObjectView(mapService, mapObject, area, _viewUpdater);
					}
					else
					{
						return new IntrusionAreaEntityMapObjectView(
							mapService,
							entityMapObject,
							area,
							_viewUpdater
						);
					}
				}

				// Output devices are checked before input devices, matching the UI data factory
				// order.
				if (entity is IOutputDeviceEntity outputDevice)
					return new IntrusionOutputDeviceEntityMapObjectView(
						mapService,
						entityMapObject,
						outputDevice,
						_viewUpdater
					);

				if (entity is IIntrusionInputDeviceEntity inputDevice)
					return new IntrusionInputDeviceEntityMapObjectView(
						mapService,
						entityMapObject,
						inputDevice,
						_viewUpdater
					);

				// Entities that are neither area, output nor input device are rejected; the
				// message reports the map object type, not the entity type.
				throw new InvalidOperationException(
					$"Unable to create a view for entity type: {entityMapObject.Type}"
				);
			}
		}
	}
}
