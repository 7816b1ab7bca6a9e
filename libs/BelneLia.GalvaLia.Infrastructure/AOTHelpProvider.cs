using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using BelneLia.HtmlHelp.HelpIntegration;

namespace BelneLia.GalvaLia.Infrastructure
{
    /// <summary>
    /// The program's help: topics by id, and F1 on the nearest element with a help id.
    /// </summary>
    public static class AOTHelpProvider
    {
        /// <summary>
        /// The help topic of an element and of what it holds.
        /// </summary>
        public static readonly DependencyProperty HelpIdProperty =
            DependencyProperty.RegisterAttached("HelpId", typeof(string), typeof(AOTHelpProvider));

        public static IHtmlHelpHelper Html5Helper { get; set; }

        /// <summary>
        /// The help folder beside the program.
        /// </summary>
        public static string GetHtmlHelpFilePath()
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Help");
        }

        /// <summary>
        /// Opens the help's first page.
        /// </summary>
        public static void ShowHelp()
        {
            ExecuteHelpByID(null);
        }

        public static void ExecuteHelpByID(string id)
        {
            Html5Helper?.ShowHelpTopic(id);
        }

        public static void HelpExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var element = e.OriginalSource as DependencyObject;
            while (element != null && !(element.GetValue(HelpIdProperty) is string))
            {
                element = (element is Visual ? VisualTreeHelper.GetParent(element) : null) ?? LogicalTreeHelper.GetParent(element);
            }
            ExecuteHelpByID(element?.GetValue(HelpIdProperty) as string);
            e.Handled = true;
        }

        public static void CanExecuteHelp(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
    }
}
