using System.Linq;
using System.Windows;
using System.Windows.Controls;
using BelneLia.GalvaLia.Localization;

namespace IS.Helper.Localisation
{
    /// <summary>
    /// The program's texts by id.
    /// </summary>
    public static class LanguageDictionary
    {
        /// <summary>
        /// The text for the id; the id itself when there is none.
        /// </summary>
        public static string Translate(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return id;
            }
            return AOTResource.ResourceManager.GetString(id, AOTResource.Culture) ?? id;
        }
    }

    public static class LanguageDescriptor
    {
        /// <summary>
        /// Replaces each text id that the element and its logical children show by its text.
        /// </summary>
        public static void Translate(FrameworkElement element)
        {
            Translate((DependencyObject)element);
        }

        private static void Translate(DependencyObject element)
        {
            if (element is ContentControl control && control.Content is string id)
            {
                var text = LanguageDictionary.Translate(id);
                if (text != id)
                {
                    control.Content = text;
                }
            }
            foreach (var child in LogicalTreeHelper.GetChildren(element).OfType<DependencyObject>())
            {
                Translate(child);
            }
        }
    }
}
