/*
 * Fetches JSON over HTTP and deserializes it with Json.NET, using one HttpClient per service
 * instance. Every failure is turned into a trace entry and a default result.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace Lantedor.Mobile.Core.Services
{
    class HttpsRequestService : IHttpsRequestService
    {
        private HttpClientHandler Handler { get; set; }
        private HttpClient Client { get; set; }

        public HttpsRequestService()
        {
            Handler = new HttpClientHandler();
            Client = new HttpClient(Handler);
            // Requests taking longer than two seconds are cancelled, and the resulting exception
            // lands in the catch below.
            Client.Timeout = TimeSpan.FromSeconds(2); 
        }

        public async Task<T> GetData<T>(string url)
        {
            try
            {
                string jsonResult = await Client.GetStringAsync(url);                
                return JsonConvert.DeserializeObject<T>(jsonResult);
            }
            catch (Exception ex)
            {
                Xamarin.Forms.Application.Current.Trace("https failed to return value on address " + url, ex);
            }
            // A failure returns default(T): null for classes and 0 for GetData<int>, which cannot
            // be told apart from a real zero.
            return default;
        }
    }
}
