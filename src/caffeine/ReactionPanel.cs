using System.Windows;
using System.Windows.Controls;

namespace caffeine
{
    /// <summary>
    /// The stream tab while live: the reactions and notices of ReactionWindowSource, newest
    /// first, under a hint shown while no game is in the stream; buttons open the viewer list
    /// and end the stream.
    /// </summary>
    public class ReactionPanel : UserControl
    {
        private readonly TextBlock _instructions = new TextBlock { Text = Properties.Resources.StartGameToAddToStream, Margin = new Thickness(8), TextWrapping = TextWrapping.Wrap };
        private readonly StackPanel _reactions = new StackPanel();

        public ReactionPanel()
        {
            var panel = new DockPanel();
            DockPanel.SetDock(_instructions, Dock.Top);
            panel.Children.Add(_instructions);
            var stop = new Button { Content = "End Stream", Margin = new Thickness(8) };
            stop.Click += (s, e) => BroadcastManager.StopBroadcast();
            DockPanel.SetDock(stop, Dock.Bottom);
            panel.Children.Add(stop);
            var viewers = new Button { Content = Properties.Resources.MultipleViewers, Margin = new Thickness(8) };
            viewers.Click += (s, e) => CaffeineMainWindowController.MainWindow?.ViewerListWindow.Show();
            DockPanel.SetDock(viewers, Dock.Bottom);
            panel.Children.Add(viewers);
            panel.Children.Add(new ScrollViewer { Content = _reactions });
            Content = panel;
            // The handler is attached on Loaded and detached on Unloaded so that the static event
            // does not hold the panel alive after it leaves the tree.
            Loaded += (s, e) => { ReactionWindowSource.MessageReceived += _MessageReceived; UpdateInstructionsVisibility(); };
            Unloaded += (s, e) => ReactionWindowSource.MessageReceived -= _MessageReceived;
        }

        public void UpdateInstructionsVisibility()
        {
            // Broadcast is read without a null check, so the panel must only be loaded while a
            // broadcast exists.
            _instructions.Visibility = BroadcastManager.Broadcast.CapturedGame == null ? Visibility.Visible : Visibility.Collapsed;
        }

        private void _MessageReceived(IOverlayMessage message)
        {
            // Index 0 puts the newest reaction on top.
            _reactions.Children.Insert(0, message.BuildObrerexControl());
        }
    }
}
