/*
 * Tests AOTSessionManager as a command-driven view model. Sessions are added and the default is
 * chosen through RunCommand with command names. Queries go through a CommandComplexParameter,
 * whose Results collects the answer. The manager answers HasDocument and GetActivateViewModels
 * from the documents held by its added sessions and by its default session.
 */
using System;
using System.Linq;
using BelneLia.GalvaLia.Infrastructure;
using IS.Helper;
using Xunit;

namespace GalvaLia.Tests
{
    public class SessionManagerTests
    {
        /// <summary>
        /// A minimal view model stub: the manager only stores and returns it, so none of its
        /// members do any work.
        /// </summary>
        private class Document : IAOTViewModel
        {
            public string Type => "AOTEditorViewModel";

            public Guid DataId { get; } = Guid.NewGuid();

            public string Name => "case";

            public string FileNameWithExtension => "case.aot";

            public bool IsDirty { get; set; }

            public void RunCommand(string commandName, object parameter)
            {
            }

            public bool CanRunCommand(string commandName, object parameter) => false;

            public object GetDataObject(string dataName) => null;
        }

        /// <summary>
        /// Runs a query command and requires exactly one answer in Results, then returns that
        /// answer.
        /// </summary>
        private static object Ask(IAOTViewModel manager, string commandName)
        {
            var cp = new CommandComplexParameter();
            manager.RunCommand(commandName, cp);
            return Assert.Single(cp.Results);
        }

        [Fact]
        public void TheManagerAnswersFromTheDocumentsOfItsSessions()
        {
            IAOTViewModel manager = new AOTSessionManager();
            IAOTViewModel first = new AOTSession();
            IAOTViewModel second = new AOTSession();
            manager.RunCommand("AddSession", first);
            // The same session is added twice, and the later document list shows that its document
            // still appears only once.
            manager.RunCommand("AddSession", first);
            // The second session is never added; it is only made the default, yet its documents
            // still count.
            manager.RunCommand("SetDefaultSession", second);

            Assert.Same(second, manager.GetDataObject("DefaultSession"));
            // The answer is boxed, so Assert.Equal compares it as an object against a boxed false.
            Assert.Equal(false, Ask(manager, "HasDocument"));
            Assert.Empty((ThreadSafeList<IAOTViewModel>)Ask(manager, "GetActivateViewModels"));

            var a = new Document();
            var b = new Document();
            first.RunCommand("AddDocument", a);
            second.RunCommand("AddDocument", b);
            second.RunCommand("AddDocument", b);

            Assert.Equal(true, Ask(manager, "HasDocument"));
            // Document b was added twice but appears once, and a from the added session comes
            // before b from the default session.
            Assert.Equal(new[] { a, b }, ((ThreadSafeList<IAOTViewModel>)Ask(manager, "GetActivateViewModels")).ToArray());

            first.RunCommand("RemoveDocument", a);
            // Removing a document from a session shows up at once in the manager's next answer.
            Assert.Equal(new[] { b }, ((ThreadSafeList<IAOTViewModel>)Ask(manager, "GetActivateViewModels")).ToArray());
        }
    }
}
