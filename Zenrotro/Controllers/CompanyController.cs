/*
 * Serves the company page by returning its default view, after the base controller has already set
 * the culture and ViewData.
 */
using System;
using System.Web;
using System.Web.Mvc;
using iDATA.Net;
using minoNia.Web.Tools;

namespace Zenrotro.Controllers
{
    public class CompanyController : ApplicationController
    {
        public ActionResult Index()
        {
            string language = GetCookie("Language");

            return View();
        }
    }
}
