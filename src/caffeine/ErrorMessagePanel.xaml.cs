/*
 * Shows a plain text message in the shared message panel layout, tinted yellow by replacing the
 * decoration's background brush.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using caffeine.Properties;
using System.Web;

namespace caffeine
{
    public class ErrorMessagePanel : SimpleMessagePanel
    {
        public ErrorMessagePanel(string message) : base(message)
        {
            Decoration.Background = new SolidColorBrush(System.Windows.Media.Colors.Yellow);
        }
    }
}
