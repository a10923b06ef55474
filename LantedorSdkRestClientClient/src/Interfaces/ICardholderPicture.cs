using System;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of CardholderPicture its callers use.</summary>
    public interface ICardholderPicture : IFieldObject
    {
        Guid GuidValue { get; set; }
        string Data { get; set; }
        void InitializeAllFields();
    }
}
