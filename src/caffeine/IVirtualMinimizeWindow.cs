/*
 * Requires a window to provide a begin and an end for virtual minimizing.
 */
namespace caffeine {
  public interface IVirtualMinimizeWindow {
    void BeginVirtualMinimize();
    void EndVirtualMinimize();
  }
}
