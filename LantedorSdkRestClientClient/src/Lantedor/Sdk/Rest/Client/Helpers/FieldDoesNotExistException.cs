/*
 * Exception whose message names the missing field and the object type it was looked up on.
 */
using System;

namespace Lantedor.Sdk.Rest.Client.Helpers
{
    public class FieldDoesNotExistException : Exception
    {
        public FieldDoesNotExistException(Type objectType, string fieldName)
            : base(string.Format("Field '{0}' does not exist on object '{1}'.", fieldName, objectType))
        {
        }
    }

}
