using Lantedor.Plugins.Correlation.Contracts;

namespace Lantedor.Plugins.Correlation.Models
{
    /// <summary>
    /// Asks for one piece of extended information of a datum, by its key.
    /// </summary>
    public class ExtendedInformationQueryTerm
    {
        public DatumKey Datum { get; set; }

        public string Key { get; set; }
    }

    /// <summary>
    /// One piece of extended information of a datum: its key and its value.
    /// </summary>
    public class ExtendedInformationQueryResponse
    {
        public string Key { get; set; }

        public string Value { get; set; }

        public void Populate(IDatatableModelLoader loader)
        {
            Key = loader.GetString(0);
            Value = loader.IsNull(1) ? null : loader.GetString(1);
        }
    }
}
