/*
 * Defines the states, events and results for signing in, one-time-password steps, token refresh
 * and signing out; no transitions between states are coded here.
 */
using System.Net.Http;
using System.Runtime.Serialization.Json;

namespace caffeine {
  public enum AuthenticationEvent {
    Initialize,
    Authenticate,
    OperationFailed,
    OperationSucceded,
    OTPRequired,
    OTPFailed,
    SignOut,
    TokenFailure,
    TokenRefresh,
  }

  public enum AuthenticationResult {
    Success,
    Failure,
    OTPRequired
  }

  public enum AuthenticationState {
    Uninitialized,
    NotAuthenticated,
    RefreshingTokens,
    Authenticating,
    AuthenticatingOTP,
    Authenticated,
    EnteringOTP
  }
}
