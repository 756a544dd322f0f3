/*
 * Acts as a small browser for the tests, over one HttpClient that keeps cookies and follows
 * redirects. Every request goes through Send, which records the final URL, status and HTML, parses
 * the page and throws on a 5xx status. ReadFields then rebuilds the pairs the form would submit.
 * Set and Change edit those pairs in place, and Click and Answer post them with one extra pair
 * naming the rule or the message box answer. Because the pairs are rebuilt after every response,
 * values set but not posted are lost with the next request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using HtmlAgilityPack;

namespace Welririx.Tests
{
    /// <summary>A browser in small: gets pages, keeps cookies, follows redirects and posts the
    /// page's single form as a browser would (hidden and text inputs, checked boxes and radios,
    /// selected options; no submit button but the clicked rule).</summary>
    public sealed class FormClient : IDisposable
    {
        /// <summary>
        /// By default HtmlAgilityPack treats form as an empty, overlapping element and option as
        /// empty, so their contents would not become their children. Removing the flags lets
        /// Form.Descendants find the inputs and lets an option's text be read.
        /// </summary>
        static FormClient() { HtmlNode.ElementsFlags.Remove("form"); HtmlNode.ElementsFlags.Remove("option"); }

        readonly HttpClient http;
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public FormClient(string baseUrl)
        {
            // Cookies set by one response go with every later request, and a redirect after a post
            // is followed, so Url ends on the target page.
            var handler = new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = true };
            http = new HttpClient(handler) { BaseAddress = new Uri(baseUrl), Timeout = TimeSpan.FromMinutes(5) };
        }

        public Uri Url { get; private set; }
        public HttpStatusCode Status { get; private set; }
        public string Html { get; private set; }
        public HtmlDocument Doc { get; private set; }
        public HtmlNode Form => Doc.DocumentNode.SelectSingleNode("//form");
        /// <summary>The page's visible text, entities decoded, white space collapsed.</summary>
        public string Text => Clean(Doc.DocumentNode.SelectSingleNode("//body") ?? Doc.DocumentNode);
        public string Title => Texts("//*[@id='wrTitle']").FirstOrDefault();
        public string[] Errors => Texts("//*[contains(@class,'wrError')]");
        public string[] Validations => Texts("//*[contains(@class,'wrValidation')]");
        public string[] MessageBoxes => Texts("//*[contains(@class,'wrMessageBox')]/p");
        /// <summary>The values that the next post sends.</summary>
        public IList<KeyValuePair<string, string>> Fields => fields;

        /// <summary>
        /// A relative path resolves against the current page, or against the base address before
        /// any request.
        /// </summary>
        public FormClient Get(string path) => Send(new HttpRequestMessage(HttpMethod.Get, new Uri(Url ?? http.BaseAddress, path)));

        /// <summary>Sets a field by name (or id, or an ASP.NET name ending in "$name"): the text of an
        /// input or textarea, a select's option (by value or text), a radio's value, a checkbox (bool).</summary>
        public FormClient Set(string name, object value)
        {
            var els = Named(name);
            if (els.Count == 0) throw new ArgumentException($"No field '{name}' on {Url}");
            // The stored key is the element's real name: Set("ebName") on an input named
            // "ctl00$ebName" stores under "ctl00$ebName".
            string real = els[0].GetAttributeValue("name", ""), s = Convert.ToString(value), type = Type(els[0]);
            // A select option matches by value or visible text, and its value is stored. A
            // checkbox given true, "on" or "true" stores its value or "on", and anything else
            // null. A radio value must be one of the radios' values.
            if (els[0].Name == "select")
            {
                var o = els[0].Descendants("option").FirstOrDefault(x => OptionValue(x) == s || Clean(x) == s)
                    ?? throw new ArgumentException($"No option '{s}' in '{name}'");
                s = OptionValue(o);
            }
            else if (type == "checkbox")
                s = value is bool b && b || s == "on" || s == "true" ? Attr(els[0], "value") ?? "on" : null;
            else if (type == "radio" && !els.Any(x => Attr(x, "value") == s))
                throw new ArgumentException($"No radio '{s}' in '{name}'");
            // The field keeps its place: with fields a, b, c, setting b removes it and inserts the
            // new pair back at index 1. A null value, as for an unchecked checkbox, only removes
            // the field, since a browser sends nothing for it.
            int at = fields.FindIndex(f => f.Key == real);
            fields.RemoveAll(f => f.Key == real);
            if (s != null) fields.Insert(at < 0 ? fields.Count : at, new KeyValuePair<string, string>(real, s));
            return this;
        }

        /// <summary>Sets an auto-postback select or radio and posts its data-rule, as its change would.</summary>
        public FormClient Change(string name, object value)
        {
            Set(name, value);
            // The rule comes from the first matching element that has a data-rule, and the click
            // posts the fields as Set left them.
            var rule = Named(name).Select(x => Attr(x, "data-rule")).FirstOrDefault(x => x != null)
                ?? throw new ArgumentException($"'{name}' has no data-rule");
            return Click(rule);
        }

        /// <summary>Posts the form with __rule=rule (a button's value, e.g. "OnNextClicked", "gColumns|edit|12").</summary>
        public FormClient Click(string rule) => Post("__rule", rule);

        /// <summary>Answers the open message box (__msgbox=value, e.g. "Continue").</summary>
        public FormClient Answer(string value) => Post("__msgbox", value);

        /// <summary>
        /// Reads the pending value, not the HTML, so it reflects earlier Set calls. Returns null
        /// when no element matches or when the field would not be sent.
        /// </summary>
        public string Value(string name) { var els = Named(name); return els.Count == 0 ? null : fields.FirstOrDefault(f => f.Key == els[0].GetAttributeValue("name", "")).Value; }
        public HtmlNode Field(string name) => Named(name).FirstOrDefault();
        public HtmlNode[] Nodes(string xpath) => Doc.DocumentNode.SelectNodes(xpath)?.ToArray() ?? new HtmlNode[0];
        public string[] Texts(string xpath) => Nodes(xpath).Select(Clean).ToArray();
        /// <summary>Values of the submit buttons and links that post a rule, e.g. to find "gColumns|edit|12".</summary>
        public string[] Rules => Nodes("//*[@name='__rule']").Select(x => Attr(x, "value")).Where(x => x != null).ToArray();

        FormClient Post(string key, string value)
        {
            var form = Form ?? throw new InvalidOperationException($"No form on {Url}");
            var body = string.Join("&", fields.Concat(new[] { new KeyValuePair<string, string>(key, value) })
                .Select(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value)));
            // The action resolves against the current Url; a missing action posts back to the
            // current page.
            var req = new HttpRequestMessage(HttpMethod.Post, new Uri(Url, Attr(form, "action") ?? ""))
            { Content = new StringContent(body, Encoding.UTF8, "application/x-www-form-urlencoded") };
            return Send(req);
        }

        FormClient Send(HttpRequestMessage req)
        {
            using (var resp = http.SendAsync(req).GetAwaiter().GetResult())
            {
                // After redirects RequestUri is the final address, so Url names the page actually
                // shown.
                Url = resp.RequestMessage.RequestUri;
                Status = resp.StatusCode;
                Html = resp.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            }
            Doc = new HtmlDocument();
            Doc.LoadHtml(Html);
            // The page is parsed first so the exception can carry up to 3000 characters of its
            // text; 4xx statuses do not throw.
            if ((int)Status >= 500) throw new HttpRequestException($"{(int)Status} at {Url}: {Text.Substring(0, Math.Min(Text.Length, 3000))}");
            ReadFields();
            return this;
        }

        void ReadFields()
        {
            fields.Clear();
            if (Form == null) return;
            // Disabled and nameless elements are skipped. Button elements are never added, so only
            // the __rule pair names the action.
            foreach (var el in Form.Descendants().Where(x => Attr(x, "name") != null && Attr(x, "disabled") == null))
            {
                string name = Attr(el, "name"), type = Type(el);
                // A single select with nothing marked sends its first option, and a multiple one
                // sends nothing. A textarea's raw text is entity-decoded with leading newlines
                // dropped. Checked boxes and radios without a value send "on", and other inputs
                // without one send an empty string. Button-type inputs send nothing.
                if (el.Name == "select")
                {
                    var opts = el.Descendants("option").ToList();
                    var sel = opts.Where(o => Attr(o, "selected") != null).ToList();
                    if (sel.Count == 0 && opts.Count > 0 && Attr(el, "multiple") == null) sel.Add(opts[0]);
                    foreach (var o in sel) fields.Add(new KeyValuePair<string, string>(name, OptionValue(o)));
                }
                else if (el.Name == "textarea")
                    fields.Add(new KeyValuePair<string, string>(name, HtmlEntity.DeEntitize(el.InnerHtml).TrimStart('\n')));
                else if (el.Name == "input" && !new[] { "submit", "button", "image", "reset", "file" }.Contains(type)
                         && (type != "checkbox" && type != "radio" || Attr(el, "checked") != null))
                    fields.Add(new KeyValuePair<string, string>(name, Attr(el, "value") ?? (type == "checkbox" || type == "radio" ? "on" : "")));
            }
        }

        /// <summary>
        /// Matches the exact name, a name ending in "$" plus the given name, or the id. Buttons and
        /// submit inputs are left out, so a button never stands in for a field. Radios sharing a
        /// name all come back in document order.
        /// </summary>
        List<HtmlNode> Named(string name) => Form == null ? new List<HtmlNode>() : Form.Descendants()
            .Where(x => x.Name != "button" && Type(x) != "submit" && (Attr(x, "name") is string n && (n == name || n.EndsWith("$" + name)) || Attr(x, "id") == name))
            .ToList();

        static string Attr(HtmlNode n, string a) { var v = n.Attributes[a]; return v == null ? null : HtmlEntity.DeEntitize(v.Value); }
        /// <summary>
        /// An input without a type counts as text; other elements give an empty string unless they
        /// have a type.
        /// </summary>
        static string Type(HtmlNode n) => (Attr(n, "type") ?? (n.Name == "input" ? "text" : "")).ToLowerInvariant();
        static string OptionValue(HtmlNode o) => Attr(o, "value") ?? Clean(o);
        /// <summary>
        /// Joins text nodes with spaces, skipping script and style, then collapses each run of
        /// whitespace to one space.
        /// </summary>
        static string Clean(HtmlNode n) => Regex.Replace(HtmlEntity.DeEntitize(string.Concat(n.DescendantsAndSelf()
            .Where(x => x.NodeType == HtmlNodeType.Text && x.ParentNode.Name != "script" && x.ParentNode.Name != "style")
            .Select(x => x.InnerText + " "))), @"\s+", " ").Trim();

        public void Dispose() => http.Dispose();
    }
}
