/*
 * Configures the MVC application at startup. Application_Start registers areas and makes a LocalDB
 * instance with integrated security the Entity Framework default connection factory. It then adds
 * a global error filter and maps the routes. Routes are matched in registration order, so the two
 * specific patterns must stay before the catch-all Default route.
 */
using System;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using System.Data.Entity.Infrastructure;
using System.Data.Entity;

namespace Zenrotro
{
    public class MvcApplication : System.Web.HttpApplication
    {
        public static void RegisterGlobalFilters(GlobalFilterCollection filters)
        {
            // HandleErrorAttribute renders the Error view for unhandled action exceptions when
            // custom errors are enabled.
            filters.Add(new HandleErrorAttribute());
        }

        public static void RegisterRoutes(RouteCollection routes)
        {
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");

            // Lets date and currency arrive as path segments, and both default to empty strings.
            routes.MapRoute(
                "ObterParidades",
                "Home/ObterParidades/{rateDate}/{rateCurrency}",
                new { controller = "Home", action = "ObterParidades", rateDate = "", rateCurrency = "" }
            );

            // Language/en reaches HomeController.SetLanguage with language "en", while a bare
            // Language/ falls back to pt-BR.
            routes.MapRoute(
                "Language",
                "Language/{language}",
                new { controller = "Home", action = "SetLanguage", language = "pt-BR" }
            );

            routes.MapRoute(
                "Default",
                "{controller}/{action}/{id}",
                new { controller = "Home", action = "Index", id = UrlParameter.Optional }
            );
        }

        protected void Application_Start()
        {
            AreaRegistration.RegisterAllAreas();

            Database.DefaultConnectionFactory = new SqlConnectionFactory(
                "Data Source=(localdb)\\v11.0; Integrated Security=True; MultipleActiveResultSets=True");

            RegisterGlobalFilters(GlobalFilters.Filters);
            RegisterRoutes(RouteTable.Routes);
        }
    }
}
