// Stand-in for the BelneLia Visualisation platform: shell preferences, common images and commands.
using System;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace BelneLia.Visualisation.CommonShell.Infrastructure
{
    public enum ShellNavigationMode
    {
        Wizard
    }

    public static class CommonShellPreferences
    {
        public static ShellNavigationMode NavigationMode { get; set; }

        public static bool MultipleMainWindowsEnabled { get; set; }
    }
}

namespace BelneLia.Visualisation.CommonImages
{
    /// <summary>
    /// The platform's images: blank placeholders here.
    /// </summary>
    public class CommonImages
    {
        public static CommonImages Instance { get; } = new CommonImages();

        public ImageSource New_16 { get; } = Blank(16);

        public ImageSource Open_16 { get; } = Blank(16);

        public ImageSource Close_32 { get; } = Blank(32);

        public ImageSource Save_32 { get; } = Blank(32);

        public ImageSource SaveAs_32 { get; } = Blank(32);

        public ImageSource Options_16 { get; } = Blank(16);

        public ImageSource Exit_16 { get; } = Blank(16);

        private static ImageSource Blank(int size)
        {
            var image = BitmapSource.Create(size, size, 96, 96, PixelFormats.Bgra32, null, new byte[size * size * 4], size * 4);
            image.Freeze();
            return image;
        }
    }
}

namespace BelneLia.Visualisation.Controls.Support.Commands
{
    /// <summary>
    /// A command that runs an action; it can always execute.
    /// </summary>
    public class RelayActionCommand<T> : ICommand
    {
        private readonly Action<T> _action;

        public RelayActionCommand(Action<T> action)
        {
            _action = action;
        }

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _action(parameter is T value ? value : default(T));
        }
    }
}
