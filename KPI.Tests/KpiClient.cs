using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;

namespace KPI.Tests
{
    /// <summary>
    /// A browser as the tests need it: a cookie jar, redirects followed, and Web Forms postbacks that send back
    /// the page's hidden fields (view state, event validation) with the given fields and button.
    /// </summary>
    public class KpiClient : IDisposable
    {
        private readonly HttpClient _Http;
        private readonly CookieContainer _Cookies = new CookieContainer();
        private readonly string _BaseUrl;

        /// <summary>The last page fetched, and where it was after redirects.</summary>
        public string Html { get; private set; }
        public string Url { get; private set; }
        /// <summary>The last response's body as it came, for files such as an export.</summary>
        public byte[] Bytes { get; private set; }

        public KpiClient(SiteFixture site)
        {
            _BaseUrl = site.BaseUrl;
            _Http = new HttpClient(new HttpClientHandler { CookieContainer = _Cookies, AllowAutoRedirect = true });
        }

        public string Get(string path)
        {
            return Send(new HttpRequestMessage(HttpMethod.Get, _BaseUrl + path));
        }

        /// <summary>Posts the last page back with its hidden fields, the given fields and, as a button, "name=value".</summary>
        public string PostBack(IDictionary<string, string> fields, string button = null, string eventTarget = null)
        {
            Dictionary<string, string> form = HiddenFields();
            foreach (var f in fields ?? new Dictionary<string, string>()) form[f.Key] = f.Value;
            if (eventTarget != null) form["__EVENTTARGET"] = eventTarget;
            if (button != null) form[button] = Regex.Match(Html, "name=\"" + Regex.Escape(button) + "\"[^>]*value=\"([^\"]*)\"").Groups[1].Value;
            return Send(new HttpRequestMessage(HttpMethod.Post, FormAction()) { Content = new FormUrlEncodedContent(form) });
        }

        /// <summary>The same as PostBack, as multipart/form-data with one file.</summary>
        public string PostBackWithFile(IDictionary<string, string> fields, string button, string fileField, string fileName, byte[] content)
        {
            MultipartFormDataContent multipart = new MultipartFormDataContent();
            Dictionary<string, string> form = HiddenFields();
            foreach (var f in fields) form[f.Key] = f.Value;
            form[button] = Regex.Match(Html, "name=\"" + Regex.Escape(button) + "\"[^>]*value=\"([^\"]*)\"").Groups[1].Value;
            foreach (var f in form) multipart.Add(new StringContent(f.Value), f.Key);
            multipart.Add(new ByteArrayContent(content), fileField, fileName);
            return Send(new HttpRequestMessage(HttpMethod.Post, FormAction()) { Content = multipart });
        }

        /// <summary>Takes over another browser's last page, so that a postback sends that page's form with this browser's cookies.</summary>
        public void TakePage(KpiClient other)
        {
            Html = other.Html;
            Url = other.Url;
        }

        /// <summary>Ends the browser session as closing the browser does: the session cookie goes, lasting cookies stay.</summary>
        public void DropSessionCookie()
        {
            _Cookies.GetCookies(new Uri(_BaseUrl))["ASP.NET_SessionId"].Expired = true;
        }

        public HttpResponseMessage PostJson(string path, string json)
        {
            var response = _Http.PostAsync(_BaseUrl + path, new StringContent(json, System.Text.Encoding.UTF8, "application/json")).Result;
            Html = response.Content.ReadAsStringAsync().Result;
            return response;
        }

        private string Send(HttpRequestMessage request)
        {
            HttpResponseMessage response = _Http.SendAsync(request).Result;
            Url = response.RequestMessage.RequestUri.ToString();
            Bytes = response.Content.ReadAsByteArrayAsync().Result;
            Html = response.Content.ReadAsStringAsync().Result;
            if (response.StatusCode != HttpStatusCode.OK)
            {
                throw new InvalidOperationException((int)response.StatusCode + " " + Url + "\n" + Html);
            }
            return Html;
        }

        private Dictionary<string, string> HiddenFields()
        {
            return Regex.Matches(Html, "<input[^>]*type=\"hidden\"[^>]*>").Cast<Match>()
                .Select(m => new { Name = Attr(m.Value, "name"), Value = Attr(m.Value, "value") })
                .Where(f => f.Name != null).GroupBy(f => f.Name).ToDictionary(g => g.Key, g => g.First().Value ?? string.Empty);
        }

        private string FormAction()
        {
            string action = WebUtility.HtmlDecode(Regex.Match(Html, "<form[^>]*action=\"([^\"]*)\"").Groups[1].Value);
            return new Uri(new Uri(Url), action).ToString();
        }

        private static string Attr(string tag, string name)
        {
            Match m = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"");
            return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
        }

        public void Dispose()
        {
            _Http.Dispose();
        }
    }
}
