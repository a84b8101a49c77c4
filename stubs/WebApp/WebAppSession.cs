// Stand-in for the web application a workbook talks to (its app root plus the definition's remote
// servlet path) and the engine that runs table, worksheet, ADFm and web-dialog actions against it.
// Neither is part of this suite: this plain stand-in logs in and out with the auto-login
// credentials, answers its own version, and runs each action it is handed, answering one status
// message per action. It opens no connection.
using System;
using System.Collections.Generic;
using System.Linq;

namespace WebApp
{
    /// <summary>The web application can't be reached at the app root, or refused the login.</summary>
    public sealed class ConnectionFailureException : Exception
    {
        public ConnectionFailureException(string message) : base(message)
        {
        }
    }

    /// <summary>One answer a user would give in a web dialog: a click on an element, or text typed into one.</summary>
    public sealed class DialogAnswer
    {
        public DialogAnswer(string elementId, string text)
        {
            ElementId = elementId;
            Text = text;
        }

        public string ElementId { get; private set; }

        /// <summary>The text typed into the element; null for a click.</summary>
        public string Text { get; private set; }
    }

    /// <summary>A logged-in session with the web application.</summary>
    public sealed class WebAppSession
    {
        /// <summary>The version the stand-in answers as the server's.</summary>
        public const string Version = "stand-in 1.0";

        private WebAppSession(Uri servlet, string user)
        {
            Servlet = servlet;
            User = user;
        }

        /// <summary>The servlet the workbook talks to: the app root plus the remote servlet path.</summary>
        public Uri Servlet { get; private set; }

        public string User { get; private set; }

        /// <summary>Logs in through the login form with the given credentials. An app root that is
        /// missing or not an absolute http(s) address can't be reached; a login without a user name
        /// is refused.</summary>
        public static WebAppSession Login(string appRoot, string servletPath, string userName, string password)
        {
            Uri root;
            if (string.IsNullOrEmpty(appRoot) || !Uri.TryCreate(appRoot, UriKind.Absolute, out root)
                || (root.Scheme != Uri.UriSchemeHttp && root.Scheme != Uri.UriSchemeHttps))
            {
                throw new ConnectionFailureException("Unable to connect to the web application at '" + appRoot + "'.");
            }
            if (string.IsNullOrEmpty(userName))
            {
                throw new ConnectionFailureException("The web application at '" + appRoot + "' refused the login: no user name.");
            }
            return new WebAppSession(new Uri(root.AbsoluteUri.TrimEnd('/') + "/" + (servletPath ?? string.Empty).TrimStart('/')), userName);
        }

        /// <summary>Ends the session; the stand-in keeps nothing for it.</summary>
        public void Logout()
        {
        }

        /// <summary>Runs a server action (a table, worksheet or ADFm action) on a component.</summary>
        public string Run(string kind, string target, string method)
        {
            return string.Format("{0} {1} on {2}: succeeded", kind, method, target);
        }

        /// <summary>Shows a web page as a dialog, answered by the answers given for it in order; a
        /// dialog left with no click is cancelled.</summary>
        public string ShowDialog(string page, IList<DialogAnswer> answers)
        {
            string typed = string.Join(", ", answers.Where(a => a.Text != null).Select(a => a.ElementId + "=" + a.Text).ToArray());
            DialogAnswer click = answers.LastOrDefault(a => a.Text == null);
            return string.Format("Dialog {0}: {1}{2}", page, typed.Length == 0 ? string.Empty : typed + "; ",
                click == null ? "cancelled" : "closed by " + click.ElementId);
        }
    }
}
