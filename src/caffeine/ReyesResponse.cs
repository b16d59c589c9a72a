/*
 * Pairs a stage state and an error response in one value.
 */
using System.Runtime.CompilerServices;

namespace caffeine {
  public struct ReyesResponse {
    public CursedStageState StageResponse;
    public ReyesErrorResponse ErrorResponse;
  }
}
