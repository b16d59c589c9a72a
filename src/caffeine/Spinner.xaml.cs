/*
 * Plays the rotation storyboard from the control's XAML resources while the control is visible and
 * stops it when the control is hidden or unloaded, so the animation runs only while it can be
 * seen.
 */
using System.Windows;
using System.Windows.Media.Animation;

namespace caffeine {
  public partial class Spinner {
    #region Variables //======================================================
    Storyboard rotationStoryboard;
    #endregion //==============================================================

    //**MAIN*******************************************************************

    #region Main //============================================================
    public Spinner() {
      InitializeComponent();
      // The lookup has to follow InitializeComponent, which loads the XAML resources, and
      // FindResource throws if no resource has this key.
      rotationStoryboard = (Storyboard)FindResource("rotationStoryboard");
    }
    #endregion //==============================================================

    //**EVENT HANDLERS*********************************************************

    #region Event Handlers //==================================================
    void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e) {
      // Begin is called on every change to visible, and it starts the storyboard again from its
      // beginning.
      if (this.IsVisible) {
        rotationStoryboard.Begin();
      } else {
        rotationStoryboard.Stop();
      }
    }

    /// <summary>
    /// Unloading also stops the storyboard, not only a change to hidden.
    /// </summary>
    void UserControl_Unloaded(object sender, RoutedEventArgs e) {
      rotationStoryboard.Stop();
    }
    #endregion //==============================================================

  }
}
