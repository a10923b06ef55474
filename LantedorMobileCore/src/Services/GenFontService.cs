/*
 * Finds the icon font embedded in this assembly and opens it as a stream. Resource names are
 * matched by suffix because manifest names carry a namespace prefix.
 */
using System.IO;
using System.Linq;
using System.Reflection;

namespace Lantedor.Mobile.Core.Services
{
    class GenFontService : IGenFontService
    {
        public const string FontFileName = "sc-icons.ttf";

        private readonly Assembly assembly;
        private readonly string[] resources;

        public GenFontService()
        {
            assembly = Assembly.GetExecutingAssembly();
            resources = assembly.GetManifestResourceNames();
        }

        public Stream LoadFontResourceStream()
        {
            // The leading dot anchors the match to a Font segment:
            // Some.Namespace.Font.sc-icons.ttf matches, but Some.Namespace.MyFont.sc-icons.ttf
            // does not.
            var ressourceEndingName = ".Font." + FontFileName;

            // Find the embedded resource file ending with the specified resourcename
            ressourceEndingName = resources.FirstOrDefault(n => n.EndsWith(ressourceEndingName));

            // Null is returned when no name matched; otherwise the caller receives the open stream
            // and is responsible for disposing it.
            Stream stream = default;
            if (ressourceEndingName != null)
            {
                stream = assembly.GetManifestResourceStream(ressourceEndingName);
            }

            return stream;
        }
    }
}
