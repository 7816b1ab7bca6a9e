using System.Windows;

namespace BelneLia.GalvaLia.Infrastructure
{
    /// <summary>
    /// Shown while a long task runs.
    /// </summary>
    public partial class AOTWaitWindow : Window
    {
        public AOTWaitWindow()
        {
            InitializeComponent();
        }
    }

    /// <summary>
    /// The program's wait window.
    /// </summary>
    public static class AOTWaitUI
    {
        public static AOTWaitWindow Ui { get; set; }
    }
}
