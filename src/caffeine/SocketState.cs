/*
 * Lists the events and states of a socket connection, including authorizing and retrying.
 */
namespace caffeine
{
  public enum SocketEvent
  {
    Start,
    Opened,
    MessageReceived,
    Stop,
    Closed,
    Error,
    Connect
  }

  public enum SocketState
  {
    Idle,
    Starting,
    Authorizing,
    Connected,
    Connecting,
    Retrying,
    Stopping
  }
}
