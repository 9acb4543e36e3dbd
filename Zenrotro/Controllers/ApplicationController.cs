/*
 * Sets the request culture before every action in its subclasses. OnActionExecuting reads the
 * Language cookie, or on a first visit derives a culture from the browser's preferred language and
 * saves it. It then applies the culture to the thread and copies Language and Username into
 * ViewData for the views. Cookies are read from the request and written to the response.
 */
using System;
using System.Web;
using System.Web.Mvc;
using System.Globalization;
using System.Threading;

namespace Zenrotro.Controllers
{
    public class ApplicationController : Controller
    {
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            string cultureCode = null;

            if (!string.IsNullOrEmpty(GetCookie("Language")))
            {
                cultureCode = GetCookie("Language");
            }
            else
            {
                string language = null;
                cultureCode = "pt-BR";

                if (Request.UserLanguages != null)
                {
                    // Takes the two-letter prefix of the first Accept-Language entry, and
                    // PadRight(2) keeps Substring from failing on a one-character entry. So
                    // "en-GB" gives "en" and ends as en-US, while "pt" or "es" keeps the pt-BR
                    // default.
                    language = Request.UserLanguages[0].ToLower().PadRight(2).Substring(0, 2);

                    if (language != "pt" && language != "es")
                    {
                        cultureCode = "en-US";
                    }
                }

                SetCookie("Language", cultureCode);
            }

            SetCultureCode(cultureCode);
            SetViewDataAllControllers();
        }

        /// <summary>
        /// Static so it can run outside an action. An unknown code makes the CultureInfo
        /// constructor throw before anything is set. Rewriting the cookie on each request renews
        /// its one-year expiry.
        /// </summary>
        public static void SetCultureCode(string cultureCode)
        {
            CultureInfo cultureInfo = new CultureInfo(cultureCode);
            Thread.CurrentThread.CurrentUICulture = cultureInfo;
            Thread.CurrentThread.CurrentCulture = cultureInfo;

            SetCookie("Language", cultureCode);
        }

        public void SetViewDataAllControllers()
        {
            if (GetCookie("Language") != null)
            {
                ViewData["Language"] = GetCookie("Language");
            }
            else
            {
                ViewData["Language"] = string.Empty;
            }

            ViewData["Username"] = GetCookie("Username");
        }

        public static void SetCookie(string nameCookie, string valueCookie)
        {
            HttpCookie Cookie = new HttpCookie(nameCookie);

            Cookie.Value = valueCookie;
            Cookie.Expires = DateTime.Now.AddYears(1);
            System.Web.HttpContext.Current.Response.Cookies.Add(Cookie);
        }

        public string GetCookie(string nameCookie)
        {
            // Returns an empty string, never null, when the request lacks the cookie.
            string retornaValue = string.Empty;
            HttpCookie Cookie = Request.Cookies.Get(nameCookie);

            if (Cookie != null)
                retornaValue = Cookie.Value;

            return retornaValue;
        }

        public void DeleteCookie(string nameCookie)
        {
            HttpCookie Cookie = new HttpCookie(nameCookie);
            // Deletes the cookie by sending an empty one with the same name that expired a day
            // ago, so the browser discards it.
            Cookie.Expires = DateTime.Now.AddDays(-1);
            System.Web.HttpContext.Current.Response.Cookies.Add(Cookie);
        }

        public string GetCurrentLanguageFormated()
        {
            // Removes hyphens, so pt-BR becomes ptBR, and a missing cookie yields an empty string.
            return GetCookie("Language").Replace("-", "");
        }
    }
}
