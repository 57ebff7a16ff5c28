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

        // A submit button posts its name; a button or link that runs __doPostBack posts its target and argument.
        public string Click(string button, params string[] idsAndValues)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            foreach (Match hidden in Regex.Matches(Page, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
                form[hidden.Groups[1].Value] = WebUtility.HtmlDecode(hidden.Groups[2].Value);
            string caption = Regex.Escape(button), postBack = "__doPostBack\\(&#39;(?<t>[^&]+)&#39;,&#39;(?<a>[^&]*)&#39;\\)";
            Match submit = Regex.Match(Page, "type=\"submit\" name=\"([^\"]+)\" value=\"" + caption + "\"");
            if (submit.Success)
                form[submit.Groups[1].Value] = button;
            else
            {
                Match target = Regex.Match(Page, "value=\"" + caption + "\" onclick=\"(javascript:)?" + postBack + "|" + postBack + "\">" + caption + "<");
                form["__EVENTTARGET"] = target.Groups["t"].Value;
                form["__EVENTARGUMENT"] = target.Groups["a"].Value;
            }
            for (int i = 0; i < idsAndValues.Length; i += 2)
                form[Regex.Match(Page, "name=\"([^\"]*\\$" + idsAndValues[i] + ")\"").Groups[1].Value] = idsAndValues[i + 1];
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
