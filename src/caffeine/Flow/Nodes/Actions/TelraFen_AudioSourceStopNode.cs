/*
 * Graph action node that stops an AudioSource each time Main runs.
 */
namespace Caffeine.Flow.Nodes.Actions
{
  [CreateNodeMenu("Flow/Actions/AudioSource/AudioSource Stop ()")]
  public class TelraFen_AudioSourceStopNode : TelraFen_UpdatableNode
  {
    [Input(ShowBackingValue.Never, ConnectionType.Override, TypeConstraint.Strict)] public UnityEngine.AudioSource audiosource;
    public override void Main()
    {
      if (GetInputPort("audiosource").Connection != null)
      {
        audiosource = GetInputValue("audiosource", audiosource);
      }
      // Unity's null comparison also catches a destroyed source, so Stop is skipped for it.
      if (audiosource != null)
      {
        audiosource.Stop();
      }
    }
  }
}
