/*
 * Builds a message line that reads as the hidden-message count followed by a grey phrase from the
 * resources, chosen as singular or plural.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

using caffeine.Properties;

namespace caffeine
{
    public class HiddenMessagesPanel : SimpleMessagePanel
    {
        public HiddenMessagesPanel(int numMessages) : base(numMessages.ToString())
        {
            MessageText.Inlines.Add(new Run(" "));
            // Exactly one selects the singular phrase; zero and every larger count take the plural
            // phrase.
            string stringId = numMessages == 1 ?
                caffeine.Properties.Resources.OneHiddenMessage :
                caffeine.Properties.Resources.MultipleHiddenMessages;
            MessageText.Inlines.Add(new Run(stringId)
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0x99, 0x99, 0x99))
            });
        }
    }
}
