/*
 * Drives a time-limited animation from WPF's per-frame CompositionTarget.Rendering event. Start
 * subscribes the handler, resets the counters and raises Init. For each new frame, OnRendering
 * measures time since the first frame and since the previous one, then raises FrameRendering with
 * the fraction of the duration elapsed. Once the elapsed time reaches the duration, it stops
 * itself and raises Complete with the elapsed time and the frame count. Stop unsubscribes without
 * raising Complete.
 */
using System;
using System.Windows.Media;

namespace caffeine {
  public class FrameRenderingEventArgs : EventArgs {
    public TimeSpan FrameTime { get; private set; }
    public TimeSpan TimeBetweenFrames { get; private set; }
    /// <summary>
    /// Elapsed time divided by duration, in the range 0 up to but not including 1.
    /// </summary>
    public double TimeRatio { get; private set; }
    public FrameRenderingEventArgs(TimeSpan frameTime, TimeSpan timeBetweenFrames, double timeRatio) {
      FrameTime = frameTime;
      TimeBetweenFrames = timeBetweenFrames;
      TimeRatio = timeRatio;
    }
  }

  public class FrameTimerCompleteEventArgs : EventArgs {
    public TimeSpan TotalTime { get; private set; }
    public long TotalFrames {get; private set;}

    public FrameTimerCompleteEventArgs(TimeSpan totalTime, long totalFrames) {
      TotalTime = totalTime;
      TotalFrames = totalFrames;
    }
  }

  public class FrameTimer {
    private EventHandler ctrCallback;
    private TimeSpan duration;
    /// <summary>
    /// TimeSpan.Zero marks that no frame has been seen yet since Start or Stop.
    /// </summary>
    private TimeSpan firstCallTime;
    private TimeSpan mostRecentCallTime;

    public event EventHandler Init;
    public event FrameRenderingEventHandler FrameRendering;
    public event FrameTimerCompleteEventHandler Complete;

    private long totalFrames;
    private bool running = false;
    public object Tag;

    public FrameTimer() {
      ctrCallback = new EventHandler(OnRendering); // Caching the delegate
    }

    public void Start(TimeSpan duration) {
      // Restarting while running first unsubscribes, so the handler is never attached twice.
      if (running) {
        Stop();
      }

      this.duration = duration;
      CompositionTarget.Rendering += ctrCallback;
      firstCallTime = TimeSpan.Zero;
      mostRecentCallTime = TimeSpan.Zero;
      totalFrames = 0;
      running = true;
      Init?.Invoke(this, new EventArgs());
    }

    // Call this to stop the FrameTimer prematurely, 
    // otherwise it will stop itself after "duration" has elapsed
    public void Stop() {
      if (running) {
        running = false;
        CompositionTarget.Rendering -= ctrCallback;
        duration = TimeSpan.Zero;
        firstCallTime = TimeSpan.Zero;
        mostRecentCallTime = TimeSpan.Zero;
        totalFrames = 0;
      }
    }

    private void OnRendering(object sender, EventArgs e) {
      RenderingEventArgs args = (RenderingEventArgs)e;

      // Frames that report the same rendering time as the previous one are skipped without being
      // counted.
      if (mostRecentCallTime == args.RenderingTime) {
        // For some reason, the event handler can get called even when nothing has changed.
        // This usually happens when something else (not related to animation) causes the screen to refresh.
        return;
      }

      TimeSpan currentTime = TimeSpan.Zero;

      if (firstCallTime == TimeSpan.Zero) {
        currentTime = firstCallTime = args.RenderingTime;
      } else {
        currentTime = args.RenderingTime;
      }

      TimeSpan frameTime = currentTime - firstCallTime; // Minor inaccuracy here, but negligable...
      // On the first frame mostRecentCallTime is still zero, so this equals the full rendering
      // time rather than a real gap between frames.
      TimeSpan timeBetweenFrames = currentTime - mostRecentCallTime;
      mostRecentCallTime = currentTime;

      // The first frame has frameTime 0, which gives a ratio of 0. With a zero duration, the first
      // frame goes straight to Complete with 0 frames. Example: with a 500 ms duration, a frame
      // 250 ms after the first gets a ratio of 0.5.
      if (frameTime < duration) {
        double timeRatio = frameTime.TotalMilliseconds / duration.TotalMilliseconds;
        FrameRendering?.Invoke(this, new FrameRenderingEventArgs(frameTime, timeBetweenFrames, timeRatio));
        totalFrames++;
      } else {
        // Taken before Stop, because Stop resets totalFrames to 0.
        long totalFramesSnapshot = totalFrames;
        Stop();
        Complete?.Invoke(this, new FrameTimerCompleteEventArgs(frameTime, totalFramesSnapshot));
      }
    }
  }
}
