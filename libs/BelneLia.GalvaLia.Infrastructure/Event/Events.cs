using System.Collections.Generic;
using Microsoft.Practices.Composite.Presentation.Events;

namespace BelneLia.GalvaLia.Infrastructure
{
    /// <summary>
    /// The configuration was saved.
    /// </summary>
    public class AOTUpdateConfigurationEvent : CompositePresentationEvent<AOTUpdateConfigurationEventArgs>
    {
    }

    public class AOTUpdateConfigurationEventArgs
    {
    }
}

namespace BelneLia.GalvaLia.Infrastructure.Event
{
    /// <summary>
    /// A user signed in.
    /// </summary>
    public class AOTLoginEvent : CompositePresentationEvent<AOTLoginEventArgs>
    {
    }

    public class AOTLoginEventArgs
    {
    }

    /// <summary>
    /// A screen is closing.
    /// </summary>
    public class AOTScreenClosingEvent : CompositePresentationEvent<AOTScreenClosingEventArgs>
    {
    }

    public class AOTScreenClosingEventArgs
    {
        public string PaneName { get; set; }
    }

    /// <summary>
    /// Asks the main window to close the named panes.
    /// </summary>
    public class AOTCloseScreensEvent : CompositePresentationEvent<AOTCloseScreensEventArgs>
    {
    }

    public class AOTCloseScreensEventArgs
    {
        public List<string> PaneNames { get; set; } = new List<string>();
    }

    /// <summary>
    /// Asks the main window to show a status text.
    /// </summary>
    public class AOTUpdateStatusTextEvent : CompositePresentationEvent<AOTUpdateStatusTextEventArgs>
    {
    }

    public class AOTUpdateStatusTextEventArgs
    {
        public string Text { get; set; }
    }

    /// <summary>
    /// Files were dropped on a screen.
    /// </summary>
    public class AOTFileDropEvent : CompositePresentationEvent<AOTFileDropEventArg>
    {
    }

    public class AOTFileDropEventArg
    {
        public string[] DropFiles { get; set; }
    }

    /// <summary>
    /// Asks the plug-in that serves the screen type to open it.
    /// </summary>
    public class AOTOpenPlugInScreenEvent : CompositePresentationEvent<AOTOpenPlugInScreenEventArgs>
    {
    }

    public class AOTOpenPlugInScreenEventArgs
    {
        public string ScreenType { get; set; }

        public string Parameter { get; set; }

        public string CommandParameter { get; set; }
    }
}
