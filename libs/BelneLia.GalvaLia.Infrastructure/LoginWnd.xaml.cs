using System.Windows;

namespace BelneLia.GalvaLia.Infrastructure
{
    /// <summary>
    /// The sign-in dialog; it closes with true once a user signed in.
    /// </summary>
    public partial class LoginWnd : Window
    {
        public LoginWnd()
        {
            InitializeComponent();
        }
    }
}
