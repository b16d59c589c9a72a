/*
 * Defines the events and states of broadcasting, covering camera and microphone, game capture,
 * image upload, CDN connection and reset; the enums only name them, and no transition between
 * states is coded here.
 */
using System.Net.Http;

namespace caffeine {
    public enum BroadcastEvent
    {
      CameraWillDeactivate,
      CameraDidActivate,
      GameQuit,
      MicrophoneWillDeactivate,
      MicrophoneDidActivate,
      BroadcastOnline,
      BroadcastOnlineFailed,
      ImageUploadSucceeded,
      ImageUploadFailed,
      Reset,
      StartBroadcast,
      StartGameBroadcast,
      StopBroadcast,
      StopGameBroadcast,
      CDNActive,
      CDNInactive,
      CDNEndpointDied,
      CDNOutOfCapacity,
      ResetComplete,
      GameHooked,
      GameCameForward,
      ConfigurationOK,
      AspectRatioUnsupported,
      JanusSlowLink,
      MainWindowClosing,
      StreamTakeover
    }
      
    public enum BroadcastState
    {
      Broadcasting,
      BroadcastingWithGame,
      BroadcastFailed,
      ConnectingToCDN,
      EndingBroadcast,
      Idle,
      InitializingBroadcast,
      Resetting,
      UploadingImage,
      /// <summary>
      /// Two separate states mark a game configuration check made while idle and one made during a
      /// broadcast.
      /// </summary>
      CheckingGameConfiguration,
      CheckingGameConfigurationWhileBroadcasting
    }
} // namespace caffeine
