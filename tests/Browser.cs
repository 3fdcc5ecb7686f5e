using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace Theater.Tests
{
    // Uses a running site as a browser does: keeps its cookies, follows redirects, and posts the whole form
    // back with its hidden fields, the values of its controls, __EVENTTARGET and the Referer header.
    public class Browser
    {
        public static readonly string Site1 = "http://127.0.0.1:" + (Environment.GetEnvironmentVariable("SITE1_PORT") ?? "8081") + "/";
        public static readonly string Site2 = "http://127.0.0.1:" + (Environment.GetEnvironmentVariable("SITE2_PORT") ?? "8082") + "/";

        readonly HttpClient client;
        public CookieContainer Cookies { get; } = new CookieContainer();
        public Uri Url { get; private set; }
        public string Html { get; private set; }
        public Dictionary<string, string> Form { get; private set; }

        public Browser(string site)
        {
            client = new HttpClient(new HttpClientHandler { CookieContainer = Cookies }) { BaseAddress = new Uri(site) };
        }

        public Browser Get(string path)
        {
            return Load(new HttpRequestMessage(HttpMethod.Get, path));
        }

        // Clicks a submit button (cross-page when it has a PostBackUrl), or raises __doPostBack(target, argument).
        public Browser Post(string button = null, string target = "", string argument = "")
        {
            var fields = new Dictionary<string, string>(Form) { ["__EVENTTARGET"] = target, ["__EVENTARGUMENT"] = argument };
            string action = Regex.Match(Html, "<form [^>]*action=\"([^\"]*)\"").Groups[1].Value;
            if (button != null)
            {
                string tag = Tag("input", button);
                fields[button] = Attribute(tag, "value");
                Match crossPage = Regex.Match(tag, "WebForm_DoPostback\\(&quot;[^&]*&quot;,&quot;[^&]*&quot;,&quot;([^&]+)&quot;");
                if (crossPage.Success)
                    action = crossPage.Groups[1].Value;
            }
            var request = new HttpRequestMessage(HttpMethod.Post, new Uri(Url, WebUtility.HtmlDecode(action))) { Content = new FormUrlEncodedContent(fields) };
            request.Headers.Referrer = Url;
            return Load(request);
        }

        // Picks a value in a list or a radio button list, or types into a text box, then posts back when the
        // control does so by itself.
        public Browser Choose(string name, string value)
        {
            Form[name] = value;
            string tag = Regex.Matches(Html, "<(select|input) [^>]*name=\"" + Regex.Escape(name) + "\"[^>]*>").Select(m => m.Value)
                .OrderBy(t => Attribute(t, "value") == value ? 0 : 1).First();
            Match target = Regex.Match(tag, "__doPostBack\\(\\\\&#39;([^\\\\]+)\\\\&#39;");
            return target.Success ? Post(target: target.Groups[1].Value) : this;
        }

        public Browser Check(string name, bool check)
        {
            if (check)
                Form[name] = "on";
            else
                Form.Remove(name);
            return Post(target: name);
        }

        // Moves a calendar to the month of the date by its previous and next month links.
        public Browser ShowMonth(string calendar, DateTime month)
        {
            int target = (month - new DateTime(2000, 1, 1)).Days - month.Day + 1;
            while (true)
            {
                int[] links = Regex.Matches(Html, "__doPostBack\\('" + calendar + "','V(\\d+)'\\)").Select(m => int.Parse(m.Groups[1].Value)).ToArray();
                if (links[0] < target && target < links[1])
                    return this;
                Post(target: calendar, argument: "V" + (target > links[0] ? links[1] : links[0]));
            }
        }

        public Browser PickDay(string calendar, DateTime day)
        {
            return Post(target: calendar, argument: (day - new DateTime(2000, 1, 1)).Days.ToString());
        }

        public string Text(string id)
        {
            return WebUtility.HtmlDecode(Regex.Match(Html, "id=\"" + id + "\"[^>]*>(.*?)</span>").Groups[1].Value);
        }

        public bool Enabled(string name)
        {
            return !Tag("(input|select)", name).Contains("disabled=");
        }

        public List<string> Options(string name)
        {
            string list = Regex.Match(Html, "<select [^>]*name=\"" + name + "\".*?</select>", RegexOptions.Singleline).Value;
            return Regex.Matches(list, "<option[^>]*>(.*?)</option>").Select(m => WebUtility.HtmlDecode(m.Groups[1].Value)).ToList();
        }

        string Tag(string element, string name)
        {
            return Regex.Match(Html, "<" + element + " [^>]*name=\"" + Regex.Escape(name) + "\"[^>]*>").Value;
        }

        static string Attribute(string tag, string name)
        {
            Match value = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"");
            return value.Success ? WebUtility.HtmlDecode(value.Groups[1].Value) : null;
        }

        Browser Load(HttpRequestMessage request)
        {
            HttpResponseMessage response = client.Send(request);
            Url = response.RequestMessage.RequestUri;
            Html = response.Content.ReadAsStringAsync().Result;
            Assert.True(response.IsSuccessStatusCode, Html);
            Form = new Dictionary<string, string>();
            foreach (Match input in Regex.Matches(Html, "<input [^>]*>"))
            {
                string type = Attribute(input.Value, "type"), name = Attribute(input.Value, "name");
                if (name == null || type == "submit" || input.Value.Contains("disabled=")
                    || (type == "checkbox" || type == "radio") && !input.Value.Contains("checked="))
                    continue;
                Form[name] = Attribute(input.Value, "value") ?? (type == "checkbox" || type == "radio" ? "on" : "");
            }
            foreach (Match list in Regex.Matches(Html, "<select( [^>]*)>(.*?)</select>", RegexOptions.Singleline))
            {
                Match option = Regex.Match(list.Groups[2].Value, "<option selected=\"selected\" value=\"([^\"]*)\"");
                if (!option.Success && !list.Groups[1].Value.Contains("size="))
                    option = Regex.Match(list.Groups[2].Value, "<option[^>]* value=\"([^\"]*)\"");
                if (option.Success)
                    Form[Attribute(list.Groups[1].Value, "name")] = WebUtility.HtmlDecode(option.Groups[1].Value);
            }
            return this;
        }
    }
}
