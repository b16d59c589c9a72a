/*
 * Graph action node that starts an AudioSource playing each time Main runs.
 */
namespace Caffeine.Flow.Nodes.Actions
{
  [CreateNodeMenu("Flow/Actions/AudioSource/AudioSource Play ()")]
  public class TelraFen_AudioSourcePlayNode : TelraFen_UpdatableNode
  {
    [Input(ShowBackingValue.Never, ConnectionType.Override, TypeConstraint.Strict)] public UnityEngine.AudioSource audiosource;
    public override void Main()
    {
      if (GetInputPort("audiosource").Connection != null)
      {
        audiosource = GetInputValue("audiosource", audiosource);
      }
      // A missing or destroyed source skips the call instead of throwing.
      if (audiosource != null)
      {
        audiosource.Play();
      }
    }
  }
}
