/*
 * Checks the login form, a successful logon, the validation messages, the redirect of each
 * protected page without a session, and logout.
 */
using System.Net;
using Xunit;

namespace DoCLite.Tests
{
    [Collection("Site")]
    public class LoginTests
    {
        readonly SiteFixture site;

        public LoginTests(SiteFixture site)
        {
            this.site = site;
        }

        [Fact]
        public void LoginPageShowsFormThatPostsToLogOn()
        {
            var page = new SiteClient(site).Get("/");
            Assert.Equal(HttpStatusCode.OK, page.Status);
            Assert.Contains("action=\"/Login/LogOn\" method=\"post\"", page.Body);
            Assert.Contains("name=\"username\"", page.Body);
            Assert.Contains("name=\"password\"", page.Body);
        }

        [Fact]
        public void ConfiguredUserIsSentHomeWithSessionCookie()
        {
            var client = new SiteClient(site);
            // The session cookie from this reply lands in the client's cookie container, which is
            // why the next Get of /Home answers OK instead of redirecting.
            var reply = client.Post("/Login/LogOn", "username", "admin", "password", "doclite");
            Assert.Equal("/Home", reply.Location);
            Assert.Equal(HttpStatusCode.OK, client.Get("/Home").Status);
        }

        [Fact]
        public void LogOnShowsWhatIsWrong()
        {
            var client = new SiteClient(site);
            var empty = client.Post("/Login/LogOn", "username", "", "password", "");
            Assert.Contains("User name required", empty.Body);
            Assert.Contains("Password required", empty.Body);
            var wrong = client.Post("/Login/LogOn", "username", "admin", "password", "wrong");
            Assert.Contains("Wrong user name", wrong.Body);
            // A wrong password re-renders the page with a message instead of redirecting, so there
            // is no Location.
            Assert.Null(wrong.Location);
        }

        [Theory]
        [InlineData("/Home")]
        [InlineData("/Launch")]
        [InlineData("/Instances")]
        [InlineData("/Settings")]
        public void PagesRedirectToLoginWithoutSession(string path)
        {
            // A fresh client carries no cookie, so each page redirects to the login page at /.
            Assert.Equal("/", new SiteClient(site).Get(path).Location);
        }

        [Fact]
        public void LogOutEndsSession()
        {
            var client = SiteClient.LoggedIn(site);
            // Logout itself redirects to /Home, which then redirects to / because the session is
            // gone.
            Assert.Equal("/Home", client.Get("/Login/LogOut").Location);
            Assert.Equal("/", client.Get("/Home").Location);
        }
    }
}
