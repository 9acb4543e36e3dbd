/*
 * Shows the contact form and handles its submission. The POST action requires name, email, subject
 * and message, and the email must pass Validators.IsEmail. A valid form is passed to
 * MailMessage.SendFromFormCollection with addresses and switches read from appSettings. Messages
 * are in Portuguese when the Language cookie is pt-BR and in English otherwise. Invalid input is
 * pushed back into ModelState so the redisplayed form keeps its values, and exceptions become a
 * generic error message.
 */
using System;
using System.Web;
using System.Web.Mvc;
using System.Configuration;
using iDATA.Net;
using minoNia.Web.Tools;

namespace Zenrotro.Controllers
{
    public class ContactController : ApplicationController
    {
        public ActionResult Index()
        {
            string language = GetCookie("Language");

            return View();
        }

        [HttpPost]
        public ActionResult Index(FormCollection formValues)
        {
            string language = GetCookie("Language");

            try
            {
                // Each failed check adds an empty-message error under the field name, so the view
                // can highlight that field and the error branch can choose singular or plural
                // wording.
                if (string.IsNullOrEmpty(Request.Form["name"])) { ModelState.AddModelError("name", ""); }
                if (string.IsNullOrEmpty(Request.Form["email"]) || !Validators.IsEmail(Request.Form["email"])) { ModelState.AddModelError("email", ""); }
                if (string.IsNullOrEmpty(Request.Form["message"])) { ModelState.AddModelError("message", ""); }
                if (string.IsNullOrEmpty(Request.Form["subject"])) { ModelState.AddModelError("subject", ""); }

                if (ViewData.ModelState.IsValid)
                {
                    // Info is set before the settings lookups and the send, so the catch block has
                    // to clear it if either of them throws.
                    if (language == "pt-BR") { ViewBag.Info = "Dados enviados com sucesso."; }
                    else { ViewBag.Info = "Data sent successfully."; }

                    string fromAddress = ConfigurationManager.AppSettings["FromAddress"].ToString();
                    string fromName = Request.Form["name"];
                    string contactUsMailTo = ConfigurationManager.AppSettings["ContactUsMailTo"].ToString();
                    string contactUsMailCc = ConfigurationManager.AppSettings["ContactUsMailCc"].ToString();
                    string contactUsMailCco = ConfigurationManager.AppSettings["ContactUsMailCco"].ToString();
                    // The sender's email is appended to the configured subject and also becomes
                    // the reply-to address.
                    string contactUsMailSubject = ConfigurationManager.AppSettings["ContactUsMailSubject"].ToString() + Request.Form["email"];
                    string contactUsReplyTo = Request.Form["email"];
                    bool enableSsl = Convert.ToBoolean(ConfigurationManager.AppSettings["EnableSsl"]);

                    // The XSL under App_Transform is passed by physical path, and the parsed
                    // ContactSaveXML setting and the raw form values are passed with it.
                    MailMessage.SendFromFormCollection(fromAddress, fromName, contactUsMailTo, contactUsMailCc, contactUsMailCco, contactUsReplyTo,
                        contactUsMailSubject, enableSsl, true, null, null, Request.PhysicalApplicationPath + @"App_Transform\Default.xsl",
                        null, Convert.ToBoolean(ConfigurationManager.AppSettings["ContactSaveXML"]), formValues);
                }
                else
                {
                    if (language == "pt-BR")
                    {
                        if (ModelState.Count > 1) { ViewBag.Error = "Os campos destacados devem ser preenchidos."; }
                        else { ViewBag.Error = "O campo destacado deve ser preenchido."; }
                    }
                    else
                    {
                        if (ModelState.Count > 1) { ViewBag.Error = "The highlighted fields must be completed."; }
                        else { ViewBag.Error = "The highlighted field should be filled."; }
                    }

                    foreach (string item in formValues)
                    {
                        // Stores each posted value as both the raw and the attempted value, so the
                        // form helpers can redisplay what the user typed beside the highlighted
                        // errors.
                        ModelState.SetModelValue(item, new ValueProviderResult(Request.Form[item], Request.Form[item], System.Globalization.CultureInfo.CurrentCulture));
                    }
                }
            }
            catch (Exception ex)
            {
                ViewBag.Info = null;

                if (language == "pt-BR")
                {
                    // The exception text is appended only when the ShowErrors setting converts to
                    // true.
                    ViewData["Error"] = "Ocorreu um erro interno. Tente novamente mais tarde." +
                        (Convert.ToBoolean(ConfigurationManager.AppSettings["ShowErrors"]) ? ex.Message : "");
                }
                else
                {
                    ViewData["Error"] = "An internal error occurred. Try again later." +
                        (Convert.ToBoolean(ConfigurationManager.AppSettings["ShowErrors"]) ? ex.Message : "");
                }
            }

            return View();
        }
    }
}
