/*
 * Exposes Prism's application provider through IApplicationProvider, adding no behavior.
 */
namespace Lantedor.Mobile.Core
{
	public class ApplicationProvider : Prism.Common.ApplicationProvider, IApplicationProvider
    {
        public ApplicationProvider()
        {
        }
	}
}
