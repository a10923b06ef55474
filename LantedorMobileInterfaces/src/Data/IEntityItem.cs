using Lantedor.Sdk.Rest.Client.Client.Model;
using Xamarin.Forms;

namespace Lantedor.Mobile.Interfaces.Data 
{
    /// <summary>
    /// Basic entity item showing basic information about Security Center entity with actions, allows multi selection and with an optional favorite button.
    /// </summary>
    public interface IEntityItem : IListBaseItem
    {
        /// <summary>
        /// Indicates whether its a favorite or not.
        /// </summary>
        bool IsFavorite { get; set; }
       
        /// <summary>
        /// Allow putting the row in favorite.
        /// </summary>
        bool CanFavorite { get; }
       
        /// <summary>
        /// Indicates whether the entity supports actions or not.
        /// </summary>
        bool SupportsActions { get; }
       
        /// <summary>
        /// Indicates whether the entity supports cameras or not.
        /// </summary>
        bool SupportsCameras { get; }

        /// <summary>
        /// The Security Center entity on which it is based.
        /// </summary>
        Entity Entity { get; set; }

        /// <summary>
        /// The image source of the thumbnail, if any.
        /// </summary>
        ImageSource ThumbnailImageSource { get; set; }

        /// <summary>
        /// Update the favorite according to the embedded entity.
        /// </summary>
        void UpdateIsFavorite();
    }
}
