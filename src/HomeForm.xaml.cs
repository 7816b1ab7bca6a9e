/*
 * Home page control whose background is the configured background image at half opacity. It falls
 * back to a packaged default image when no usable path is configured or loading fails. The
 * constructor applies the background once, and ReLoadBackground reapplies it from the current
 * configuration.
 */
using System;
using System.IO;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using IS.Helper;

namespace BelneLia.GalvaLia.Shell
{
    /// <summary>
    /// Interaction logic for HomeForm.xaml
    /// </summary>
    public partial class HomeForm : UserControl
    {
        private const string DefaultBackgroundImagePath = @"pack://application:,,,/BelneLia.GalvaLia.Localization;component/Resources/AOT_Screen_Home_background.jpg";
        public HomeForm()
        {
            // Any exception here, including one from InitializeComponent, is only logged, so the
            // form is still created.
            try
            {
                InitializeComponent();
                SetBackground(ConfigurationData.CurrentConfiguration.BackgroundImage);
            }
            catch (Exception ex)
            {
                Injection.WriteLine(ex);
            }
        }

        /// <summary>
        /// Update background string.
        /// </summary>
        public void ReLoadBackground()
        {
            SetBackground(ConfigurationData.CurrentConfiguration.BackgroundImage);
        }

        /// <summary>
        /// Support to load background file.
        /// </summary>
        /// <param name="path">String value contains background file.</param>
        private void SetBackground(string path)
        {
            try
            {
                // A configured path is used only when it is non-empty and the file exists;
                // otherwise the packaged default is shown.
                if (!string.IsNullOrEmpty(path) && File.Exists(path))
                {
                    // new Uri throws for a relative path, and that exception lands in the catch
                    // below, which shows the default image instead.
                    this.Background = new ImageBrush()
                    {
                        Opacity = 0.5,
                        ImageSource = new BitmapImage(new Uri(
                            path))
                    };
                }
                else
                {
                    //default path
                    this.Background = new ImageBrush()
                    {
                        Opacity = 0.5,
                        ImageSource = new BitmapImage(new Uri(
                            DefaultBackgroundImagePath))
                    };
                }
            }
            catch (Exception ex)
            {
                Injection.WriteLine(ex);
                //get default background
                this.Background = new ImageBrush()
                {
                    Opacity = 0.5,
                    ImageSource = new BitmapImage(new Uri(
                        DefaultBackgroundImagePath))
                };
            }
        }
    }
}
