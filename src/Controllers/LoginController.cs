/*
 * Checks posted credentials through forms authentication and, on success, starts a session by
 * storing one new GUID both in the session and in a DoCLite cookie; the other controllers admit a
 * request only while the two still match.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;

namespace DoCLite.Controllers
{
    public class LoginController : Controller
    {
        
        /* Shows the login page */
        public ActionResult Index()
        {
            return View();
        }

       
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult LogOn(string username, string password)
        {
            // On failure the login view is shown again with the ModelState errors added by
            // ValidateLogOn.
            if (!ValidateLogOn(username, password))
                return View("Index");
            else
            {
                string sessionid = System.Guid.NewGuid().ToString();
                
                Session["DoCLite"] = sessionid;
                HttpCookie cookie = new HttpCookie("DoCLite");
                cookie.Value = sessionid;
                Response.Cookies.Add(cookie);
                return RedirectToAction("Index", "Home");
            }
        }

        /* Validates the login credentials */
        private bool ValidateLogOn(string userName, string password)
        {
            if (String.IsNullOrEmpty(userName))
                ModelState.AddModelError("username", "User name required");

            if (String.IsNullOrEmpty(password))
                ModelState.AddModelError("password", "Password required");

            // Authentication is attempted only when both fields were supplied, since an earlier
            // error already leaves ModelState invalid.
            if (ModelState.IsValid && !FormsAuthentication.Authenticate(userName, password))
                ModelState.AddModelError("_FORM", "Wrong user name or ftpPassword");

            return ModelState.IsValid;
        }


        /* Ends the user session */
        public ActionResult LogOut()
        {
           // Removing the session entry is enough to fail later checks, which need both the entry
           // and the cookie.
           Session.Remove("DoCLite");
            return RedirectToAction("Index", "Home");
        }
    }
}
