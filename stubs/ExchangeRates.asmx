<%@ WebService Language="C#" Class="ExchangeRates" %>
// Stand-in for the ExchangeRates SOAP service that the site's ExchangeRatesService/Reference.cs
// calls, which can't be had here: it answers GetRates from the data file ExchangeRates.xml beside it.
using System;
using System.Web.Services;
using System.Xml;

[WebService(Namespace = "http://tempuri.org/")]
public class ExchangeRates : WebService
{
    [WebMethod]
    public XmlElement GetRates(DateTime rateDate, string rateCurrency)
    {
        var data = new XmlDocument();
        data.Load(Server.MapPath("ExchangeRates.xml"));

        // One element with the rows of that date and currency; empty when none match.
        XmlElement rates = data.CreateElement("Rates");
        foreach (XmlElement rate in data.SelectNodes("/Rates/Rate"))
            if (rate.GetAttribute("date") == rateDate.ToString("yyyy-MM-dd") && rate.GetAttribute("currency") == rateCurrency)
                rates.AppendChild(rate.Clone());

        return rates;
    }
}
