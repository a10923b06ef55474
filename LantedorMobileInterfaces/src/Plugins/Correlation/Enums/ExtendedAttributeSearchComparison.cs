namespace Lantedor.Plugins.Correlation.Enums
{
    /// <summary>
    /// How a field is compared: equal to a text, or not in a comma separated list.
    /// </summary>
    public enum ExtendedAttributeSearchComparison
    {
        StringEquals,
        StringNotContainedInList
    }
}
