/*
 * Lets the user edit the broadcast name and rating that are stored as user settings. Loading
 * copies both stored values into the text box and combo box. An edit is written back only when it
 * differs from the stored value; the settings are then saved, the static BroadcastNameDidChange
 * event fires and the controls are reloaded from settings. A name edit is committed when the box
 * loses focus, on Enter, when the owner window is deactivated while the box has keyboard focus, or
 * when the control becomes hidden. Escape restores the stored name.
 */
using caffeine.Properties;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace caffeine
{
    /// <summary>
    /// The UI user control which will be displayed in the Settings window.
    /// </summary>
    public partial class BroadcastProperties : UserControl
    {
        /// <summary>
        /// Signature of the static change event; subscribers receive Broadcast.Name, read after the
        /// new value has been saved.
        /// </summary>
        public delegate void BroadcastNameChanged(string broadcastName);        
        /// <summary>
        /// Static, so one subscription covers every instance of this control; it fires after a
        /// changed name or a changed rating.
        /// </summary>
        public static event BroadcastNameChanged BroadcastNameDidChange;
        
        /// <summary>
        /// Window found on Loaded, kept so that Unloaded can remove the Deactivated handler from
        /// the same window.
        /// </summary>
        private Window ownerWindow;

        public BroadcastProperties()
        {
            InitializeComponent();

            // The placeholder is a separate text element layered with the box, and its visibility
            // is switched by the handlers below.
            BroadcastNamePlaceholderText.Text = caffeine.Properties.Resources.TxtRTSBRoadcastNameDefaultText;

            // Settings are read on Loaded rather than here, so each time the control is added to a
            // tree it shows the current stored values.
            Loaded += BroadcastProperties_Loaded;
            Unloaded += BroadcastProperties_Unloaded;
        }

        private void BroadcastProperties_Loaded(object sender, RoutedEventArgs e)
        {
            _LoadSettings();

            // Listen to window deactivation when the control is added to tree
            ownerWindow = Window.GetWindow(this);
            // Loaded can run more than once; each subscription here is paired with the removal in
            // Unloaded.
            ownerWindow.Deactivated += BroadcastProperties_Deactivated;
        }

        private void BroadcastProperties_Unloaded(object sender, RoutedEventArgs e)
        {
            // Detaching stops a window that outlives this control from calling back into it.
            ownerWindow.Deactivated -= BroadcastProperties_Deactivated;
        }

        private void BroadcastProperties_Deactivated(object sender, EventArgs e)
        {
            // Switching to another window does not by itself move keyboard focus out of the box,
            // so the pending name is committed here explicitly.
            if (BroadcastName.IsKeyboardFocused)
            {
                Keyboard.ClearFocus();
                _CommitName();
            }
        }

        /// <summary>
        /// Loads the stored broadcast name and rating into the controls.
        /// </summary>
        private void _LoadSettings()
        {
            // Broadcast name and rating are persisted as user settings.
            var name = Settings.Default.BroadcastName;
            BroadcastName.Text = name;
            // Blank or whitespace-only names count as empty; for example "   " still shows the
            // placeholder.
            BroadcastNamePlaceholderText.Visibility = string.IsNullOrWhiteSpace(name) ? Visibility.Visible : Visibility.Hidden;
            // The rating is stored as the combo box's index, so it depends on the order of the
            // items.
            RatingComboBox.SelectedIndex = Settings.Default.BroadcastRating;
        }

        private void BroadcastName_GotFocus(object sender, RoutedEventArgs e)
        {
            // Hiding on focus keeps the placeholder from overlapping text as the user types.
            BroadcastNamePlaceholderText.Visibility = Visibility.Hidden;
        }

        private void BroadcastName_LostFocus(object sender, RoutedEventArgs e)
        {
            _CommitName();
        }

        /// <summary>
        /// Shows the placeholder for a blank name, then persists the text only if it differs from
        /// the stored name, so repeated focus changes with no edit do not save again or raise the
        /// event.
        /// </summary>
        private void _CommitName()
        {
            // Commit if changed
            if (string.IsNullOrWhiteSpace(BroadcastName.Text))
            {
                BroadcastNamePlaceholderText.Visibility = Visibility.Visible;
            }
            if (Settings.Default.BroadcastName != BroadcastName.Text)
            {
                Settings.Default.BroadcastName = BroadcastName.Text;
                Settings.Default.Save();
                // Raising the event also reloads the controls, so the box shows the value as it
                // was stored.
                _BroadcastNameDidChange();
            }
        }

        private void _BroadcastNameDidChange()
        {
            // The event carries Broadcast.Name rather than the raw text box value.
            BroadcastNameDidChange?.Invoke(Broadcast.Name);
            // Reloading resets the text, the placeholder and the rating to the stored values.
            _LoadSettings();
        }

        private void BroadcastName_KeyUp(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Enter:
                    // Clearing focus first means the LostFocus handler can also commit; the second
                    // commit finds the value unchanged and does nothing.
                    Keyboard.ClearFocus();
                    _CommitName();
                    break;
                case Key.Escape:
                    Keyboard.ClearFocus();
                    // Escape discards the edit by copying back the stored name; nothing is saved
                    // and no event is raised.
                    BroadcastName.Text = Settings.Default.BroadcastName;
                    break;
                default:
                    // Checked after every other key release; when the text is exactly 60
                    // characters long, the border flashes as feedback.
                    if(BroadcastName.Text.Length == 60)
                    {
                        _AnimateTextBorder();
                    }
                    break;
            }
        }

        private void _AnimateTextBorder()
        {
            ColorAnimation changeColor = new ColorAnimation();
            changeColor.From = Colors.Red;
            // The border fades from red to white at alpha 170 of 255 over 1.5 seconds.
            changeColor.To = Color.FromArgb(170, 255, 255, 255);
            changeColor.Duration = new Duration(TimeSpan.FromMilliseconds(1500));
            try
            {
                BroadcastNameBorder.BorderBrush.BeginAnimation(SolidColorBrush.ColorProperty, changeColor);
            }
            catch (Exception ex)
            {
                // A failed animation is only logged at debug level; the key handling continues
                // normally.
                Log.Debug(ex.Message);
            }
        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A true old value means the control is being hidden, so the pending name is
            // committed; becoming visible reloads the stored values instead.
            if ((bool)e.OldValue)
            {
                BroadcastName_LostFocus(this, null);
            }
            else
            {
                _LoadSettings();
            }
        }

        private void RatingComboBox_DropDownClosed(object sender, EventArgs e)
        {
            var storedRating = Settings.Default.BroadcastRating;

            // Comparing with the stored index means that closing the list without choosing a
            // different rating neither saves nor raises the event.
            if (RatingComboBox.SelectedIndex != storedRating)
            {
                Settings.Default.BroadcastRating = RatingComboBox.SelectedIndex;
                Settings.Default.Save();
                // A rating change raises the same change event as a name change.
                _BroadcastNameDidChange();
            }
        }
    }
}
