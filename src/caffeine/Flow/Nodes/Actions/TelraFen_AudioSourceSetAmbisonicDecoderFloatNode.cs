/*
 * Graph node that passes an index and a value to the AudioSource's ambisonic decoder and puts the
 * bool it returns on the Value output. Reading Value through the delegate from GetDelegate runs
 * Main again, so each read makes a fresh call; with no audio source, Value becomes false.
 */
namespace Caffeine.Flow.Nodes.Actions
{
  [CreateNodeMenu("Flow/Actions/AudioSource/AudioSource SetAmbisonicDecoderFloat (index, value)")]
  public class TelraFen_AudioSourceSetAmbisonicDecoderFloatNode : TelraFen_UpdatableNode
  {
    [Input(ShowBackingValue.Never, ConnectionType.Override, TypeConstraint.Strict)] public UnityEngine.AudioSource audiosource;
    [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public int index;
    [Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)] public float value;
    [Output] public bool Value;
    public System.Func<bool> OutputValue;
    public override System.Delegate GetDelegate(string fieldName)
    {
      // The delegate is built once and cached, and the same one is returned whatever fieldName is
      // asked for.
      if (OutputValue == null) OutputValue = GetValue;
      return OutputValue;
    }

    public bool GetValue()
    {
      // Main runs before the return, so the returned flag comes from this call and not from an
      // earlier one.
      Main();
      return Value;
    }
    public override void Main()
    {
      if (GetInputPort("index").Connection != null)
      {
        index = GetInputValue("index", index);
      }
      if (GetInputPort("value").Connection != null)
      {
        value = GetInputValue("value", value);
      }
      if (GetInputPort("audiosource").Connection != null)
      {
        audiosource = GetInputValue("audiosource", audiosource);
      }
      if (audiosource != null)
      {
        Value = audiosource.SetAmbisonicDecoderFloat(index, value);
      }
      else
      {
        Value = default;
      }
    }
  }
}
