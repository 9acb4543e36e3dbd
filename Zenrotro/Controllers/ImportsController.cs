/*
 * Serves the imports page by returning its default view once the base controller has set the
 * culture.
 */
using System;
using System.Web;
using System.Web.Mvc;

namespace Zenrotro.Controllers
{
    public class ImportsController : ApplicationController
    {
        public ActionResult Index()
        {
            string language = GetCookie("Language");

            return View();
        }
    }
}
