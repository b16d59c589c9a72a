/*
 * Declares the handler signatures for frame rendering and frame timer completion events.
 */
namespace caffeine {
  public delegate void FrameRenderingEventHandler(object sender, FrameRenderingEventArgs e);

  public delegate void FrameTimerCompleteEventHandler(object sender, FrameTimerCompleteEventArgs e);
} // namespace caffeine
