namespace Lantedor.Sdk.Rest.Client.Helpers
{
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Represents an object that can have named fields that can be updated with received information.
    /// </summary>
    public interface IFieldObject
    {
        /// <summary>
        /// Transform a Json string into an entity to be able to be consumed by an end user.
        /// </summary>
        /// <param name="config">Object that holds the configuration of role.</param>
        void LoadFields(JObject config);

        /// <summary>
        /// Loads the fields from a given source object.
        /// </summary>
        /// <param name="source">The source IFieldObject.</param>
        void LoadFrom(IFieldObject source);

        /// <summary>
        /// Converts this object to json.
        /// </summary>
        /// <param name="camelCase">Indicates if the returned json should be camelCase.</param>
        /// <returns>A json object containing all fields and properties and their values.</returns>
        JObject ToJson(bool camelCase = false);

        /// <summary>
        /// Returns the string representation of this object.
        /// </summary>
        /// <returns>Json representation of this object.</returns>
        string ToString();

        /// <summary>
        /// Indicates wether or not a given field exists in the corresponding object.
        /// </summary>
        /// <param name="fieldName">The name of the field to check.</param>
        /// <returns>True if the Field exists, false otherwise</returns>
        bool HasField(string fieldName);

        /// <summary>
        /// Gets a field by name.
        /// </summary>
        /// <param name="fieldName">Name of the field.</param>
        string GetField(string fieldName);

        /// <summary>
        /// Gets a typed field by name.
        /// </summary>
        /// <typeparam name="T">Type of the field.</typeparam>
        /// <param name="fieldName">Name of the field.</param>
        /// <returns>Value of the field.</returns>
        T GetField<T>(string fieldName);

        /// <summary>
        /// Initializes all fields.
        /// </summary>
        /// <remarks>
        /// Used when switching from pooled to standard objects.
        /// </remarks>
        void InitializeAllFields();
    }
}
