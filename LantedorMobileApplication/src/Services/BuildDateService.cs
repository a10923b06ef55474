/*
 * Reads the build date from a text resource embedded in the executing assembly each time BuildDate
 * is read, and returns it as a DateTime; nothing is cached between reads.
 */
using Lantedor.Workspace;
using System;
using System.Globalization;
using System.IO;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Interfaces.Services;

namespace Lantedor.Mobile.Application.Services
{
    public class BuildDateService : IBuildDateService
    {
        public DateTime BuildDate
        {
            get
            {
                // Stays default(DateTime), the minimum value, when the resource is missing,
                // unreadable or not in yyyyMMdd form, so callers must treat that value as unknown.
                var date = new DateTime();
                try
                {
                    var assembly = System.Reflection.Assembly.GetExecutingAssembly();
                    const string resourceName = "Lantedor.Mobile.Application.Resources.BuildDate.txt";

                    using (var stream = assembly.GetManifestResourceStream(resourceName))
                    using (var streamReader = new StreamReader(stream))
                    {
                        // Only the first line is used; it must be exactly eight digits in year,
                        // month, day order with no separators.
                        var resultDate = streamReader.ReadLine();
                        DateTime.TryParseExact(resultDate, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
                    }
                }
                catch (Exception e)
                {
                    Xamarin.Forms.Application.Current.Trace("An exception has occured while trying to read the Build date", e, caller: nameof(BuildDate));
                }

                return date;
            }
        }


    }
}
