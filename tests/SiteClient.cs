using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.RegularExpressions;

namespace BitLockerRecovery.Tests
{
    // A signed-in browser over HTTPS through nginx: keeps the cookies and the last HTML page, and posts its form as
    // Web Forms expect (hidden fields, the clicked button's name, the fields named by their control IDs).
    public class SiteClient
    {
        public const string Url = "https://localhost:8443/";
        // The certificate is the self-signed one that start.sh made.
        private readonly HttpClient _client = new HttpClient(new HttpClientHandler
        {
            CookieContainer = new CookieContainer(),
            AllowAutoRedirect = false,
            ServerCertificateCustomValidationCallback = delegate { return true; }
        });
        public string Page;
        public Uri Location;
        public HttpResponseMessage Response;

        public SiteClient(string alias)
        {
            _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic",
                Convert.ToBase64String(Encoding.ASCII.GetBytes("localhost\\" + alias + ":Passw0rd")));
        }

        public string Get(string path)
        {
            return Read(_client.GetAsync(Url + path).Result);
        }

        public string Click(string button, params string[] idsAndValues)
        {
            List<KeyValuePair<string, string>> form = new List<KeyValuePair<string, string>>();
            foreach (Match hidden in Regex.Matches(Page, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
                form.Add(new KeyValuePair<string, string>(hidden.Groups[1].Value, WebUtility.HtmlDecode(hidden.Groups[2].Value)));
            form.Add(new KeyValuePair<string, string>(Regex.Match(Page, "name=\"([^\"]+)\" value=\"" + Regex.Escape(button) + "\"").Groups[1].Value, button));
            for (int i = 0; i < idsAndValues.Length; i += 2)
                form.Add(new KeyValuePair<string, string>(Regex.Match(Page, "name=\"([^\"]*\\$" + idsAndValues[i] + ")\"").Groups[1].Value, idsAndValues[i + 1]));
            return Read(_client.PostAsync(Location, new FormUrlEncodedContent(form)).Result);
        }

        // Redirects are followed here, since HttpClient drops the Authorization header on a redirect.
        private string Read(HttpResponseMessage response)
        {
            while ((int)response.StatusCode / 100 == 3)
                response = _client.GetAsync(new Uri(response.RequestMessage.RequestUri, response.Headers.Location)).Result;
            Response = response;
            string body = response.Content.ReadAsStringAsync().Result;
            if (response.Content.Headers.ContentType != null && response.Content.Headers.ContentType.MediaType == "text/html")
            {
                Page = body;
                Location = response.RequestMessage.RequestUri;
            }
            return body;
        }
    }
}
