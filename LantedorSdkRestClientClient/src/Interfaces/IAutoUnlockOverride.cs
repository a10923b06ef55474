/*
 * Declares a field object holding a Start and End time and an IsUnlocking flag, with
 * InitializeAllFields.
 */
using System;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of AutoUnlockOverride its callers use.</summary>
    public interface IAutoUnlockOverride : IFieldObject
    {
        DateTime Start { get; set; }
        DateTime End { get; set; }
        bool IsUnlocking { get; set; }
        void InitializeAllFields();
    }
}
