/*
 * Routes every URL as controller/action/id, defaulting to the login page, so "/" reaches
 * LoginController.Index and "/Instances" reaches InstancesController.Index; .axd handler requests
 * are ignored.
 */
using System;
using System.Web.Mvc;
using System.Web.Routing;

namespace DoCLite
{
    public class RouteConfig
    {
        public static void RegisterRoutes(RouteCollection routes)
        {
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");

            /* Login */
            routes.MapRoute(
                  name: "Default",
                  url: "{controller}/{action}/{id}",
                  defaults: new { controller = "Login", action = "Index", id = UrlParameter.Optional }
            ).DataTokens.Add("area", "Login");
            
        }
    }
}
