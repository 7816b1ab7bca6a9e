/*
 * Keeps documents in sessions and sessions in a manager, and both answer named commands through
 * IAOTViewModel rather than typed methods. A session holds its document view models in a locked
 * list. The manager holds sessions in another locked list and reaches their documents only by
 * asking each session's GetDataObject("Documents"), so any view model that answers that name with
 * view models acts as a session. Query answers are appended to a CommandComplexParameter's
 * Results, which the caller reads after RunCommand returns. "DefaultSession" stays null until
 * "SetDefaultSession" runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IS.Helper;

namespace BelneLia.GalvaLia.Infrastructure
{
    /// <summary>
    /// A session: the documents open in it. Commands: "AddDocument" and "RemoveDocument" with the document's view model.
    /// </summary>
    public class AOTSession : IAOTViewModel
    {
        /// <summary>
        /// Every read and write locks this list, and readers get a copy, so the live list never
        /// leaves the session.
        /// </summary>
        private readonly List<IAOTViewModel> _documents = new List<IAOTViewModel>();

        public string Type => "AOTSession";

        public Guid DataId { get; } = Guid.NewGuid();

        public string Name => "Session";

        public string FileNameWithExtension => null;

        public bool IsDirty { get; set; }

        public void RunCommand(string commandName, object parameter)
        {
            // A parameter that is not a view model, null included, is ignored whatever the
            // command.
            if (!(parameter is IAOTViewModel document))
            {
                return;
            }
            lock (_documents)
            {
                // Adding a document already present does nothing, so each document appears at most
                // once; removing an absent one does nothing either.
                if (commandName == "AddDocument" && !_documents.Contains(document))
                {
                    _documents.Add(document);
                }
                else if (commandName == "RemoveDocument")
                {
                    _documents.Remove(document);
                }
            }
        }

        public bool CanRunCommand(string commandName, object parameter)
        {
            // True only where RunCommand would act: one of the two names with a view model
            // parameter.
            return parameter is IAOTViewModel && (commandName == "AddDocument" || commandName == "RemoveDocument");
        }

        /// <summary>
        /// "Documents": the documents open in the session.
        /// </summary>
        public object GetDataObject(string dataName)
        {
            lock (_documents)
            {
                // The copy is taken under the lock, so the caller can enumerate it while documents
                // come and go; any other name gives null.
                return dataName == "Documents" ? _documents.ToList() : null;
            }
        }
    }

    /// <summary>
    /// The program's sessions. Commands: "AddSession" and "SetDefaultSession" with a session; "HasDocument" and
    /// "GetActivateViewModels" with a <see cref="CommandComplexParameter"/> whose first result gets the answer.
    /// </summary>
    public class AOTSessionManager : IAOTViewModel
    {
        private readonly List<IAOTViewModel> _sessions = new List<IAOTViewModel>();
        /// <summary>
        /// Set only by "SetDefaultSession", which also adds it to the sessions.
        /// </summary>
        private IAOTViewModel _defaultSession;

        public string Type => "AOTSessionManager";

        public Guid DataId { get; } = Guid.NewGuid();

        public string Name => "Sessions";

        public string FileNameWithExtension => null;

        public bool IsDirty { get; set; }

        public void RunCommand(string commandName, object parameter)
        {
            switch (commandName)
            {
                case "AddSession":
                    // A parameter that is not a view model arrives as null and is dropped in
                    // AddSession.
                    AddSession(parameter as IAOTViewModel);
                    break;
                case "SetDefaultSession":
                    if (parameter is IAOTViewModel session)
                    {
                        AddSession(session);
                        // Adding first keeps the default among the sessions whose documents are
                        // counted.
                        _defaultSession = session;
                    }
                    break;
                // Appends true when any session holds a document; a missing or wrong-typed
                // parameter records nothing.
                case "HasDocument":
                    (parameter as CommandComplexParameter)?.Results.Add(GetDocuments().Any());
                    break;
                case "GetActivateViewModels":
                    if (parameter is CommandComplexParameter cp)
                    {
                        // A snapshot: documents added later do not appear in it.
                        var viewModels = new ThreadSafeList<IAOTViewModel>();
                        foreach (var document in GetDocuments())
                        {
                            viewModels.Add(document);
                        }
                        cp.Results.Add(viewModels);
                    }
                    break;
            }
        }

        public bool CanRunCommand(string commandName, object parameter)
        {
            // Unlike the session, this ignores the parameter.
            return commandName == "AddSession" || commandName == "SetDefaultSession" || commandName == "HasDocument" || commandName == "GetActivateViewModels";
        }

        /// <summary>
        /// "DefaultSession": the session that new documents go to.
        /// </summary>
        public object GetDataObject(string dataName)
        {
            return dataName == "DefaultSession" ? _defaultSession : null;
        }

        private void AddSession(IAOTViewModel session)
        {
            lock (_sessions)
            {
                // Null and repeated sessions are skipped, so a session's documents are counted
                // once.
                if (session != null && !_sessions.Contains(session))
                {
                    _sessions.Add(session);
                }
            }
        }

        private List<IAOTViewModel> GetDocuments()
        {
            lock (_sessions)
            {
                // A session whose answer is null or not an enumerable of view models adds nothing;
                // sessions holding 2 and 0 documents give a list of 2.
                return _sessions.SelectMany(session => session.GetDataObject("Documents") as IEnumerable<IAOTViewModel> ?? Enumerable.Empty<IAOTViewModel>()).ToList();
            }
        }
    }
}
