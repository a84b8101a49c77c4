using System.Collections.Generic;
using System.Linq;
using oracle.adf.client.windows.common.logging;
using WebApp;

namespace oracle.adf.client.windows.excel.runtime
{
    /// <summary>
    /// The answers a headless run gives to the dialogs the runtime would show: clicks and text for
    /// a web page shown as a dialog, and the choices made in a list dialog. A dialog uses up the
    /// answers given for it.
    /// </summary>
    internal sealed class HeadlessTasksManager
    {
        private static readonly HeadlessTasksManager s_instance = new HeadlessTasksManager();

        private readonly List<KeyValuePair<string, DialogAnswer>> m_webDialogAnswers = new List<KeyValuePair<string, DialogAnswer>>();
        private readonly List<DialogAnswer> m_listChoices = new List<DialogAnswer>();

        internal static HeadlessTasksManager Instance
        {
            get { return s_instance; }
        }

        internal void RegisterWebDialogClick(string page, string elementId)
        {
            Logger.CommonLogger.LogVerbose("registered click on {0} in {1}", elementId, page);
            m_webDialogAnswers.Add(new KeyValuePair<string, DialogAnswer>(page, new DialogAnswer(elementId, null)));
        }

        internal void RegisterWebDialogTextEntry(string page, string elementId, string value)
        {
            Logger.CommonLogger.LogVerbose("registered text entry for {0} in {1}", elementId, page);
            m_webDialogAnswers.Add(new KeyValuePair<string, DialogAnswer>(page, new DialogAnswer(elementId, value)));
        }

        /// <summary>The row picked in the next list dialog, and whether it is accepted.</summary>
        internal void RegisterMdlpDialogChoice(int row, bool accept)
        {
            m_listChoices.Add(new DialogAnswer("row", row.ToString()));
            m_listChoices.Add(new DialogAnswer(accept ? "accept" : "cancel", null));
        }

        /// <summary>Takes the answers registered for the page, in order, then the list choices.</summary>
        internal IList<DialogAnswer> TakeDialogAnswers(string page)
        {
            List<DialogAnswer> answers = m_webDialogAnswers.Where(a => a.Key == page).Select(a => a.Value).ToList();
            m_webDialogAnswers.RemoveAll(a => a.Key == page);
            answers.AddRange(m_listChoices);
            m_listChoices.Clear();
            return answers;
        }
    }
}
