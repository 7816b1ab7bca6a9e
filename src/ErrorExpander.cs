/*
 * Declares an Expander subclass that adds no members or behavior.
 */
using System.Windows;
using System.Windows.Controls;

namespace BelneLia.GalvaLia.Shell
{
	public class ErrorExpander : Expander
	{
	}
}
