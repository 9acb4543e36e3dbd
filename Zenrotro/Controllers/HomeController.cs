/*
 * Serves the home page and also switches the site language and relays exchange rates. SetLanguage
 * maps a pt or en code to a culture, applies and stores it, and redirects to Index. ObterParidades
 * parses the date with en-US rules, asks the SOAP rate service for that date and currency, and
 * returns the reply's inner XML as UTF-8 text/xml.
 */
using System;
using System.Web;
using System.Web.Mvc;
using System.Data;
using System.Globalization;
using System.Xml;
using System.Xml.Serialization;

using System.ServiceModel;
using Zenrotro.ExchangeRatesService;

using System.Data.SqlClient;
using System.Text;

namespace Zenrotro.Controllers
{
    public class HomeController : ApplicationController
    {
        private string GetCultureCodeLanguage(string language)
        {
            // Starts from the current cookie, so any other code, such as "es" or an empty string,
            // keeps the current language. The comparison ignores case through ToUpper.
            string cultureCode = GetCookie("Language");

            if (language.ToUpper() == "PT" || language.ToUpper() == "PT-BR") { cultureCode = "pt-BR"; }
            else if (language.ToUpper() == "EN" || language.ToUpper() == "EN-US") { cultureCode = "en-US"; }

            SetCultureCode(cultureCode);

            return cultureCode;
        }

        public ActionResult SetLanguage(string language)
        {
            GetCultureCodeLanguage(language ?? string.Empty);

            return RedirectToAction("Index");
        }

        public ActionResult Index()
        {
            string language = GetCookie("Language");

            return View();
        }

        public ContentResult ObterParidades(string rateDate, string rateCurrency)
        {
            ContentResult contentResult = new ContentResult() { ContentType = "text/xml", ContentEncoding = System.Text.Encoding.UTF8 };
            ExchangeRatesSoapClient client = new ExchangeRatesSoapClient();

            DateTime date;

            // If the date does not parse, the client is aborted and an empty response with the
            // default status is returned.
            if (DateTime.TryParse(rateDate, CultureInfo.CreateSpecificCulture("en-US"), DateTimeStyles.None, out date))
            {
                try
                {
                    System.Xml.XmlReader ReturnRates = client.GetRates(date, rateCurrency).CreateReader();
                    ReturnRates.MoveToContent();
                    // ReadInnerXml drops the reply's root element and keeps only its children.
                    contentResult.Content = ReturnRates.ReadInnerXml();
                    client.Close();
                }
                catch
                {
                    // Abort is used instead of Close because a faulted WCF channel can throw on
                    // Close. The 502 status tells the caller that the upstream service failed.
                    client.Abort();
                    Response.StatusCode = (int)System.Net.HttpStatusCode.BadGateway;
                }
            }
            else { client.Abort(); }

            return contentResult;
        }
    }
}
