/*
 * Graph action node that schedules an AudioSource to play after a delay. The delay and the source
 * each come from a connection when one exists, or otherwise from the node's stored fields.
 */
namespace Caffeine.Flow.Nodes.Actions
{
  [CreateNodeMenu("Flow/Actions/AudioSource/AudioSource PlayDelayed (delay)")]
  public class TelraFen_AudioSourcePlayDelayedNode : TelraFen_UpdatableNode
  {
    [Input(ShowBackingValue.Never, ConnectionType.Override, TypeConstraint.Strict)] public UnityEngine.AudioSource audiosource;
    [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public float delay;
    public override void Main()
    {
      if (GetInputPort("delay").Connection != null)
      {
        delay = GetInputValue("delay", delay);
      }
      if (GetInputPort("audiosource").Connection != null)
      {
        audiosource = GetInputValue("audiosource", audiosource);
      }
      if (audiosource != null)
      {
        // Unity takes the delay in seconds, so a delay of 1.5 starts playback one and a half
        // seconds after this call.
        audiosource.PlayDelayed(delay);
      }
    }
  }
}
