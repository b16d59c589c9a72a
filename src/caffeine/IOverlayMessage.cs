/*
 * Requires each overlay message to build both a WPF UserControl and an ObrerexReaction.
 */
using System.Windows.Controls;

namespace caffeine {
  public interface IOverlayMessage {
    UserControl  BuildOverlayControl();
    ObrerexReaction BuildObrerexControl();
  } // interface
} // namespace
