/*
 * Wraps a subject name as an IIdentity that always reports itself as authenticated, with type
 * "WindowsAuth", and performs no credential check of its own. Name and Subject both return the
 * constructor's subject, and EmailAddress stays null until a caller sets it.
 */
using System.Security.Principal;

namespace Microsoft.SOLVIREN.BitlockerRecovery.BL
{
    /// <summary>
    /// An identity for users authenticated through Windows authentication.
    /// </summary>
    public class WindowAuthIdentity : IIdentity
    {
        private string _subject;
        private string _email;

        public WindowAuthIdentity(string subject)
        {
            _subject = subject;
        }

        public string AuthenticationType
        {
            get { return "WindowsAuth"; }
        }

        public bool IsAuthenticated
        {
            get { return true; }
        }

        public string Name
        {
            get { return _subject; }
        }

        public string EmailAddress
        {
            get { return _email; }
            set { _email = value; }
        }

        public string Subject
        {
            get { return _subject; }
        }
    }
}
