/*
 * Declares a callback that receives the camera and microphone lists together.
 */
using System.Collections.Generic;
using System.Management;

namespace caffeine {
  public delegate void DeviceRefresh(List<string> cameras, List<string> microphones);
} // namespace caffeine
