/*
 * Rate-limits a check: IsReady returns true only when at least the interval has passed since the
 * previous call. Every call restarts the clock, and the first call returns true.
 */
using System;

namespace caffeine {
  class Debouncer {
    TimeSpan _interval;
    DateTime _lastCheck = DateTime.MinValue;

    public Debouncer(TimeSpan interval) {
      _interval = interval;
    }

    public bool IsReady() {
      lock (this) {
        DateTime now = DateTime.Now;
        TimeSpan elapsed = now - _lastCheck;
        _lastCheck = now;
        return elapsed >= _interval;
      }
    }
  }
}
