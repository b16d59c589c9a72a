/*
 * Base panel for single-line overlay messages: it loads the XAML layout, mirrors it when the
 * overlay sits on the left screen edge, and then sets the message text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace caffeine
{
    /// <summary>
    /// Interaction logic for SimpleMessagePanel.xaml
    /// </summary>
    public partial class SimpleMessagePanel : UserControl
    {

        public SimpleMessagePanel(string message)
        {
            InitializeComponent();

            // For a left-edge overlay, one horizontal scale of -1 mirrors both the border and the
            // panel, and the text is realigned to the left.
            if (ApplicationMonitor.OverlayAlignment == ApplicationEdge.Left)
            {
                var flipTransform = new ScaleTransform();
                flipTransform.ScaleX = -1;

                ControlBorder.HorizontalAlignment = MessagePanel.HorizontalAlignment = HorizontalAlignment.Left;
                MessageText.HorizontalAlignment = HorizontalAlignment.Left;
                MessageText.TextAlignment = TextAlignment.Left;
                ControlBorder.RenderTransform = MessagePanel.RenderTransform = flipTransform;
            }

            MessageText.Text = message;
        }
    }
}
