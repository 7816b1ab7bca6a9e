/*
 * Two one-way WPF value converters for log display: one picks a brush from a log entry's type, the
 * other turns a count into a visibility value, and both throw on ConvertBack.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;
using IS.Helper;

namespace BelneLia.GalvaLia.Shell
{
	public class LogColorConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			Log log = value as Log;
			// Any value that is not a Log, including null, falls back to black.
			if (log == null)
				return Brushes.Black;

			// Types are compared by equality, so a value combining several flags matches no branch
			// and falls through to blue.
			if (log.Type == LogType.Error)
				return Brushes.Red;

			if (log.Type == LogType.Warning)
				return Brushes.Orange;

			if (log.Type == LogType.Information)
				return Brushes.Black;

            if (log.Type == LogType.Verbose)
                return Brushes.Green;

            if (log.Type == LogType.RuntimeAlarm)
                return Brushes.Salmon;

            //Anything else
            return Brushes.Blue;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}

    public class LogInfoConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value is unboxed directly to int, so the bound value must be a boxed int; a
            // count of 0 or less collapses the element.
            int count = (int)value;
            if (count > 0)
                return System.Windows.Visibility.Visible;
            else
                return System.Windows.Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    } 
}
