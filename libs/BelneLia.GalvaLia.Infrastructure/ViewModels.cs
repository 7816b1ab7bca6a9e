using System;
using System.Collections.Generic;
using BelneLia.Visualisation.CommonShell;

namespace BelneLia.GalvaLia.Infrastructure
{
    /// <summary>
    /// A view model that answers named commands: a document, a session or the session manager.
    /// </summary>
    public interface IAOTViewModel
    {
        /// <summary>
        /// The name of the view model's kind, such as "AOTEditorViewModel".
        /// </summary>
        string Type { get; }

        Guid DataId { get; }

        string Name { get; }

        string FileNameWithExtension { get; }

        bool IsDirty { get; set; }

        void RunCommand(string commandName, object parameter);

        bool CanRunCommand(string commandName, object parameter);

        object GetDataObject(string dataName);
    }

    /// <summary>
    /// A control of a screen that answers named commands.
    /// </summary>
    public interface IAOTCommonControl
    {
        void RunCommand(string commandName, CommandGeneralParameter parameter);
    }

    /// <summary>
    /// The parameters of a command and what it answers.
    /// </summary>
    public class CommandComplexParameter
    {
        public List<object> Parameters { get; } = new List<object>();

        public List<object> Results { get; } = new List<object>();
    }

    /// <summary>
    /// The parameter of a command and what it answers.
    /// </summary>
    public class CommandGeneralParameter
    {
        public object Parameter { get; set; }

        public object Result { get; set; }
    }

    /// <summary>
    /// A document screen with its view model.
    /// </summary>
    public class AOTBasicScreen : ScreenDocumentControl
    {
        public IAOTViewModel ViewModel { get; set; }
    }

    /// <summary>
    /// The palette beside the documents.
    /// </summary>
    public class AOTPaletteScreen : AOTBasicScreen
    {
    }

    /// <summary>
    /// The properties beside the documents.
    /// </summary>
    public class AOTPropertyScreen : AOTBasicScreen
    {
    }

    /// <summary>
    /// A screen subject that carries a parameter to the screen.
    /// </summary>
    public class AOTPlugInScreenSubject : ScreenSubject
    {
        public object Parameter { get; set; }
    }
}
