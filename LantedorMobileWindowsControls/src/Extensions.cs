/*
 * Conversion helpers for the controls: running a function on the UI thread and awaiting its
 * result, choosing an icon for an entity, reading an enum's Description, converting between map
 * and gateway geo types, and fitting a size inside a container while keeping its aspect ratio. The
 * helpers share no state. ToIcon forwards to IconPath, the Size overload of
 * ResizeWithConstantAspectRatio forwards to the Rectangle overload, and the span converters reuse
 * the coordinate converters for their centers.
 */
using Lantedor.Enums;
using Lantedor.Sdk.Rest.Client.Client.Model;
using EntityTypes = Lantedor.Sdk.Rest.Client.Client.Enumerations.EntityTypes;
using Lantedor.Media.Gateway.Client.Interfaces;
using Xamarin.Forms.Maps;
using System;
using System.ComponentModel;
using Xamarin.Forms;
using System.Threading.Tasks;

namespace Lantedor.Mobile.Windows.Controls
{
    public static class Extensions
    {
        /// <summary>
        /// Queues the function on the UI thread and returns at once with a task. The task completes
        /// with the function's result, or faults with its exception.
        /// </summary>
        public static Task<T> BeginInvokeOnMainThreadAsync<T>(Func<T> action)
        {
            var tcs = new TaskCompletionSource<T>();

            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    T result = action();
                    tcs.SetResult(result);
                }
                catch (Exception e)
                {
                    // Passing the exception on keeps the task from staying pending forever when
                    // the function throws.
                    tcs.SetException(e);
                }
            });

            return tcs.Task;
        }

        /// <summary>
        /// Picks an icon by the entity's runtime type, falling back to its EntityType string for
        /// kinds without a dedicated class; null or unmatched input gives Icons.Blank.
        /// </summary>
        public static Icons IconPath(this Entity entity)
        {
            Icons returnValue = Icons.Blank;

            if (entity == null)
                return returnValue;

            switch (entity)
            {
                case ApplicationEntity _:
                    returnValue = Icons.Application;
                    break;
                // This guarded case must stay above the plain AreaEntity case, because switch
                // cases are tried in order and the plain case would otherwise also catch federated
                // areas.
                case AreaEntity area when area.IsFederatedDirectory:
                    returnValue = Icons.SharedArea;
                    break;
                case AreaEntity _:
                    returnValue = Icons.Area;
                    break;
                case CameraEntity cameraEntity:

                    // Subtype strings match exactly and case-sensitively; any other value,
                    // including null, gives the plain camera icon.
                    switch (cameraEntity.CameraSubType)
                    {
                        case "PTZCamera":
                            returnValue = Icons.CameraPTZ;
                            break;
                        case "GhostCamera":
                            returnValue = Icons.CameraGhost;
                            break;
                        default:
                            returnValue = Icons.Camera;
                            break;
                    }

                    break;
                case SequenceEntity _:
                    returnValue = Icons.Cycle;
                    break;
                case DoorEntity _:
                    returnValue = Icons.Door;
                    break;
                case LprUnitEntity _:
                    returnValue = Icons.LprUnit;
                    break;
                case PatrollerEntity _:
                    returnValue = Icons.Patroller;
                    break;
                case ServerEntity _:
                case RoleEntity _:
                    returnValue = Icons.Server;
                    break;
                case TileLayoutEntity _:
                    returnValue = Icons.TileLayoutView;
                    break;
                case TilePluginEntity _:
                    returnValue = Icons.TilePlugin;
                    break;
                case UserEntity _:
                case CardholderEntity _:
                case VisitorEntity _:
                    returnValue = Icons.User;
                    break;
                case UserGroupEntity _:
                case CardholderGroupEntity _:
                    returnValue = Icons.UserGroup;
                    break;
                case AlarmEntity _:
                    returnValue = Icons.Alarm;
                    break;
                case HotlistEntity _:
                    returnValue = Icons.Hotlist;
                    break;
                case IntrusionAreaEntity _:
                    returnValue = Icons.IntrusionArea;
                    break;
                case MapEntity _:
                    returnValue = Icons.Map;
                    break;
                default:
                    // EntityType is compared with enum member names through nameof, so a permit
                    // entity's type must be exactly "Permits"; an unmatched type keeps
                    // Icons.Blank.
                    switch (entity.EntityType)
                    {
                        case nameof(EntityTypes.Permits):
                            returnValue = Icons.Permit;
                            break;
                        case nameof(EntityTypes.PermitRules):
                            returnValue = Icons.PermitRule;
                            break;
                        case nameof(EntityTypes.OvertimeRules):
                            returnValue = Icons.OvertimeRule;
                            break;
                        case "Devices":
                            returnValue = Icons.Device;
                            break;
                    }
                    break;
            }

            return returnValue;
        }

        /// <summary>
        /// Returns the first DescriptionAttribute text on the member, else the name. A value
        /// matching no single declared field, such as a combined flags value, has no FieldInfo and
        /// falls back to ToString.
        /// </summary>
        public static string ToDescription(this Enum value)
        {
            var fieldInfo = value.GetType().GetField(value.ToString());
            if (fieldInfo == null)
                return value.ToString();
            DescriptionAttribute[] attributes = (DescriptionAttribute[])fieldInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);
            return attributes.Length > 0 ? attributes[0].Description : value.ToString();
        }

        public static Icons ToIcon(this Entity entity)
        {
            return entity.IconPath();
        }

        /// <summary>
        /// The span's center becomes the bounds center, and the longitude span is passed before the
        /// latitude span.
        /// </summary>
        public static GeoBounds ToGeoBounds(this MapSpan bounds)
        {
            return new GeoBounds(bounds.Center.ToGeoCoordinate(), bounds.LongitudeDegrees, bounds.LatitudeDegrees);
        }

        public static GeoCoordinate ToGeoCoordinate(this Position position)
        {
            return new GeoCoordinate(position.Latitude, position.Longitude);
        }

        public static Position ToPosition(this GeoCoordinate coordinate)
        {
            return new Position(coordinate.Latitude, coordinate.Longitude);
        }

        /// <summary>
        /// MapSpan takes the latitude span before the longitude span, so Height serves as the
        /// latitude extent and Width as the longitude extent.
        /// </summary>
        public static MapSpan ToMapSpan(this IBounds bounds)
        {
            return new MapSpan(bounds.Center.ToPosition(), bounds.Height, bounds.Width);
        }

        /// <summary>
        /// This method return a new Size object based on the current size maintain aspect ratio. 
        /// </summary>
        /// <param name="size">Current size</param>
        /// <param name="maxSize">Maximum size to fit in</param>
        /// <returns>A new resized size with the same aspect ratio.</returns>

        public static Size ResizeWithConstantAspectRatio(this Size size, Size maxSize)
        {
            // Both sizes are truncated to whole units before fitting, so 99.9 becomes 99.
            Rectangle rectSource = new Rectangle(0, 0, (int)size.Width, (int)size.Height);
            Rectangle rectContainer = new Rectangle(0, 0, (int)maxSize.Width, (int)maxSize.Height);
            var resizeRectangle = rectSource.ResizeWithConstantAspectRatio(rectContainer);
            // Only the fitted width and height are kept; the centering offset worked out by the
            // rectangle overload is dropped.
            var returnSize = new Size(resizeRectangle.Width, resizeRectangle.Height);

            return returnSize;
        }

        /// <summary>
        /// This method return a new Rectangle object maintain aspect ratio based on an containing rectangle.
        /// </summary>
        /// <param name="rectSource">The rectangle to scale with aspect ratio.</param>
        /// <param name="rectContainer">The container rectangle.</param>
        /// <returns>Returns a new rectangle mantaining aspect ratio.</returns>
        public static Rectangle ResizeWithConstantAspectRatio(this Rectangle rectSource, Rectangle rectContainer)
        {
            Rectangle rect1;

            //Get Height and Width from container. 
            var heightContainer = rectContainer.Height;
            var widthContainer = rectContainer.Width;

            //Calculate the Aspect Ratio of the container.
            var aspectRatioContainer = widthContainer / heightContainer;

            //Get Height and Width from image source.
            var heightSource = rectSource.Height;
            var widthSource = rectSource.Width;

            //Calculate the Aspect Ratio of the source.
            var aspectRatioSource = widthSource / heightSource;

            // A source wider than the container is fitted to the container's width and centered
            // vertically. For example, 400x200 inside 300x300 gives height 300/400*200 = 150 and y
            // = (300-150)/2 = 75, so the result is (0, 75, 300, 150).
            if (aspectRatioSource > aspectRatioContainer)
            {
                var height2 = widthContainer / widthSource * heightSource;
                var y2 = ((int)heightContainer - (int)height2) / 2;
                rect1 = new Rectangle(0, y2, (int)widthContainer, (int)height2);
            }
            else if (aspectRatioSource < aspectRatioContainer)
            {
                // A source taller than the container is fitted to the container's height and
                // centered horizontally. For example, 100x200 inside 300x300 gives width 150 and x
                // = 75.
                var width2 = heightContainer / heightSource * widthSource;
                var x2 = ((int)widthContainer - (int)width2) / 2;
                rect1 = new Rectangle(x2, 0, (int)width2, (int)heightContainer);
            }
            else
            {
                // Equal ratios return the container itself, with its own X and Y, while the other
                // branches place the result relative to the point 0,0.
                rect1 = rectContainer;
            }

            return rect1;
        }

    }
}
