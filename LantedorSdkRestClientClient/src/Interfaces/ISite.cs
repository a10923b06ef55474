/*
 * Holds site settings as an IFieldObject: a name, a description, an encryption mode, a reset flag
 * and a nullable Guid of an existing entity, all settable.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Helpers;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface ISite : IFieldObject
    {
        string Name { get; set; }

        Guid? MandatoryExistingEntity { get; set; }

        string FriendlyDescription { get; set; }

        string EncryptionMode { get; set; }

        bool ForceReset { get; set; }

        
    }
}
