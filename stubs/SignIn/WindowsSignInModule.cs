// Stand-in for IIS's Windows sign-in: nginx asks for the password (auth_basic) and passes REMOTE_USER, from which
// Mono sets no user; this module makes HttpContext.User a principal over WindowAuthIdentity of that DOMAIN\alias.
using System;
using System.Security.Principal;
using System.Web;
using Microsoft.SOLVIREN.BitlockerRecovery.BL;

namespace SignIn
{
    public class WindowsSignInModule : IHttpModule
    {
        public void Init(HttpApplication application)
        {
            application.AuthenticateRequest += delegate(object sender, EventArgs e)
            {
                HttpContext context = ((HttpApplication)sender).Context;
                string user = context.Request.ServerVariables["REMOTE_USER"];
                if (!string.IsNullOrEmpty(user))
                    context.User = new GenericPrincipal(new WindowAuthIdentity(user), new string[0]);
            };
        }

        public void Dispose()
        {
        }
    }
}
