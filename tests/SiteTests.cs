/*
 * Drives the running site over HTTP as a visitor would. It checks the language choice, the static
 * pages, the contact form, the rate lookup and the web form page. Every request goes through one
 * Send helper that sets the Language cookie and Accept-Language by hand and never follows
 * redirects. That way each test sees the exact status, Location and Set-Cookie the site returns.
 * Tests that send mail read it from the fixture's Maildir by a subject that contains a fresh GUID.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Xml;
using MimeKit;
using Xunit;

namespace Zenrotro.Tests
{
    /// <summary>The site's jobs, over HTTP through nginx as a visitor reaches them.</summary>
    [Collection("Servers")]
    public class SiteTests
    {
        /// <summary>
        /// Redirects and cookie handling are off, so a 302 and its Set-Cookie reach the assertions
        /// unchanged and no cookie carries over between tests. One client is shared by every test.
        /// </summary>
        private static readonly HttpClient client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, UseCookies = false })
        {
            BaseAddress = new Uri("http://127.0.0.1:8080/")
        };
        private readonly ServersFixture servers;

        public SiteTests(ServersFixture servers)
        {
            this.servers = servers;
        }

        private static HttpResponseMessage Send(HttpMethod method, string url, string language = null, string acceptLanguage = null,
            IDictionary<string, string> form = null)
        {
            var request = new HttpRequestMessage(method, url);
            if (language != null)
                request.Headers.Add("Cookie", "Language=" + language);
            if (acceptLanguage != null)
                request.Headers.Add("Accept-Language", acceptLanguage);
            if (form != null)
                request.Content = new FormUrlEncodedContent(form);
            // .Result blocks on the async send because the tests are synchronous.
            return client.SendAsync(request).Result;
        }

        private static string Body(HttpResponseMessage response)
        {
            return response.Content.ReadAsStringAsync().Result;
        }

        /// <summary>The value of the last Language cookie the response sets, the one a browser keeps.</summary>
        private static string LanguageCookie(HttpResponseMessage response)
        {
            // Splitting at ';' drops the attributes, e.g. "Language=en-US; path=/" gives en-US.
            // GetValues throws if the response sets no cookie at all, and Last throws if none of
            // them is Language.
            return response.Headers.GetValues("Set-Cookie").Last(c => c.StartsWith("Language=")).Split(';')[0].Substring("Language=".Length);
        }

        /// <summary>
        /// Expected cases: with neither cookie nor header the result is pt-BR. An es-ES header also
        /// gives pt-BR, while de-DE gives en-US. A cookie wins over the header.
        /// </summary>
        [Theory]
        [InlineData("", null, null, "pt-BR")]
        [InlineData("Home", null, "es-ES,es;q=0.9", "pt-BR")]
        [InlineData("Home", null, "de-DE", "en-US")]
        [InlineData("Home", "en-US", "pt-BR", "en-US")]
        public void Home_TakesTheLanguageFromTheCookieElseTheBrowser(string url, string cookie, string acceptLanguage, string expected)
        {
            HttpResponseMessage response = Send(HttpMethod.Get, url, cookie, acceptLanguage);

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Contains("<h1>Home</h1>", Body(response));
            Assert.Equal(expected, LanguageCookie(response));
        }

        /// <summary>
        /// A short code is expected to map to a full culture, en to en-US. An unsupported one such
        /// as fr keeps the current cookie.
        /// </summary>
        [Theory]
        [InlineData("pt-BR", "en", "en-US")]
        [InlineData("en-US", "pt-BR", "pt-BR")]
        [InlineData("en-US", "fr", "en-US")]
        public void Language_SetsTheCookieAndRedirectsHome(string cookie, string language, string expected)
        {
            HttpResponseMessage response = Send(HttpMethod.Get, "Language/" + language, cookie);

            Assert.Equal(HttpStatusCode.Found, response.StatusCode);
            // OriginalString keeps the relative Location as sent, instead of resolving it against
            // the base address.
            Assert.Equal("/", response.Headers.Location.OriginalString);
            Assert.Equal(expected, LanguageCookie(response));
        }

        [Theory]
        [InlineData("Company")]
        [InlineData("Exports")]
        [InlineData("Imports")]
        [InlineData("Transport")]
        public void Pages_AreShown(string page)
        {
            HttpResponseMessage response = Send(HttpMethod.Get, page, "pt-BR");

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Contains("<h1>" + page + "</h1>", Body(response));
        }

        [Theory]
        [InlineData("pt-BR", "Dados enviados com sucesso.")]
        [InlineData("en-US", "Data sent successfully.")]
        public void Contact_MailsTheFormThroughTheTemplate(string language, string info)
        {
            // Checks first that the GET renders the form with its email field.
            Assert.Contains("name=\"email\"", Body(Send(HttpMethod.Get, "Contact", language)));
            // The mail subject is built from this address, so the GUID makes the subject unique to
            // this run.
            string email = "ana" + Guid.NewGuid().ToString("N") + "@cliente.test";

            string page = Body(Send(HttpMethod.Post, "Contact", language, form: new Dictionary<string, string>
            {
                { "name", "Ana Souza" }, { "email", email }, { "subject", "Cotação" }, { "message", "Quero importar café" }
            }));

            Assert.Contains(info, page);
            // The mail is expected to come from the site's own address with the visitor's name as
            // display name, and replies are expected to go to the visitor.
            MimeMessage message = servers.Received("Contato pelo site: " + email);
            Assert.Equal("\"Ana Souza\" <site@zenrotro.test>", message.From.ToString());
            Assert.Equal("contato@zenrotro.test", message.To.ToString());
            Assert.Equal(email, message.ReplyTo.Mailboxes.Single().Address);
            Assert.Contains("<td>subject</td><td>Cotação</td>", message.HtmlBody);
            Assert.Contains("<td>message</td><td>Quero importar café</td>", message.HtmlBody);
        }

        /// <summary>
        /// The cases cover one bad field and two bad fields in both languages. The message is
        /// singular or plural to match the count.
        /// </summary>
        [Theory]
        [InlineData("en-US", "Ana Souza", "bad-address", "The highlighted field should be filled.", new[] { "email" })]
        [InlineData("pt-BR", "", "bad-address", "Os campos destacados devem ser preenchidos.", new[] { "name", "email" })]
        [InlineData("pt-BR", "", "ana@cliente.test", "O campo destacado deve ser preenchido.", new[] { "name" })]
        [InlineData("en-US", "", "bad-address", "The highlighted fields must be completed.", new[] { "name", "email" })]
        public void Contact_RefusesAnEmptyFieldOrABadEmail(string language, string name, string email, string error, string[] marked)
        {
            string subject = "Pedido " + Guid.NewGuid();

            string page = Body(Send(HttpMethod.Post, "Contact", language, form: new Dictionary<string, string>
            {
                { "name", name }, { "email", email }, { "subject", subject }, { "message", "Quero importar" }
            }));

            Assert.Contains(error, page);
            // Each field must carry the error class exactly when it is listed in marked. Subject
            // is never listed, so it must never be marked.
            foreach (string field in new[] { "name", "email", "subject" })
                Assert.Equal(marked.Contains(field), Regex.IsMatch(page, "<input class=\"input-validation-error\" id=\"" + field + "\""));
            // The form must come back with the entered subject still in its input.
            Assert.Contains("value=\"" + subject + "\"", page);
            // No mail is expected here, so Find checks the Maildir once instead of Received
            // waiting out its timeout.
            Assert.Null(servers.Find("Contato pelo site: " + email));
        }

        /// <summary>
        /// A known day and currency return the rate XML. A day with no rates and an unparsable date
        /// both return an empty body with status 200.
        /// </summary>
        [Theory]
        [InlineData("Home/ObterParidades/2026-12-11/USD", "<Rate date=\"2026-12-11\" currency=\"USD\"><Buy>5.3870</Buy><Sell>5.3876</Sell></Rate>")]
        [InlineData("Home/ObterParidades/2026-12-12/USD", "")]
        [InlineData("Home/ObterParidades/not-a-date/USD", "")]
        public void ObterParidades_AnswersTheStandInsRates(string url, string expected)
        {
            HttpResponseMessage response = Send(HttpMethod.Get, url, "pt-BR");

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Equal(expected, Body(response));
        }

        [Fact]
        public void SendFromHtmlForm_MailsAndSavesTheWebFormsControls()
        {
            string nome = "Ana " + Guid.NewGuid().ToString("N");
            // Copies every hidden input of the rendered page, HTML-decoded, into the post, so the
            // postback carries the page's own state fields.
            string page = Body(Send(HttpMethod.Get, "webform/Default.aspx"));
            var form = Regex.Matches(page, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]+\" value=\"([^\"]*)\"")
                .Cast<Match>().ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));
            // Control values as a browser posts them: the option value, "on" for a ticked
            // checkbox, the chosen radio's id under its group name, and the button's name to raise
            // its click.
            form["txtNome"] = nome;
            form["ddlPais"] = "PT";
            form["chkNovidades"] = "on";
            form["tipo"] = "rdbEmpresa";
            form["btnEnviar"] = "Enviar";

            Assert.Contains("Enviado", Body(Send(HttpMethod.Post, "webform/Default.aspx", form: form)));

            // The ticked checkbox and the chosen radio are expected to appear as True in the mail.
            string body = servers.Received("Formulario " + nome).HtmlBody;
            Assert.Contains("<td>nome</td><td>" + nome + "</td>", body);
            Assert.Contains("<td>pais</td><td>PT</td>", body);
            Assert.Contains("<td>novidades</td><td>True</td>", body);
            Assert.Contains("<td>empresa</td><td>True</td>", body);
            // App_Data may hold XML from other posts, so the file is picked by its nome node.
            // Single fails if there is none or more than one.
            var saved = Directory.GetFiles(Path.Combine(ServersFixture.WebForm, "App_Data"), "*.xml").Select(file =>
            {
                var xml = new XmlDocument();
                xml.Load(file);
                return xml;
            }).Single(xml => xml.SelectSingleNode("/root/nome").InnerText == nome);
            Assert.Equal("PT", saved.SelectSingleNode("/root/pais").InnerText);
        }
    }
}
