/*
 * Declares nullable enabled, opacity and size settings, so each can stay unset, plus
 * InitializeAllFields.
 */
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of UserBurningConfiguration its callers use.</summary>
    public interface IUserBurningConfiguration : IFieldObject
    {
        bool? IsEnabled { get; set; }
        int? Opacity { get; set; }
        int? Size { get; set; }
        void InitializeAllFields();
    }
}
