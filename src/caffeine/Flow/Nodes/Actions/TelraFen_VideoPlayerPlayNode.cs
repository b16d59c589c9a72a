/*
 * Graph action that starts playback on a VideoPlayer. The player comes from the connected port,
 * because the field is never shown inline.
 */
using UnityEngine;
using UnityEngine.Video;
using XNode;

namespace Caffeine.Flow.Nodes.Actions {

    [CreateNodeMenu("Flow/Actions/VideoPlayer/VideoPlayer Play ()")]
    public class TelraFen_VideoPlayerPlayNode : TelraFen_UpdatableNode {
        [Input(ShowBackingValue.Never, ConnectionType.Override, TypeConstraint.Strict)] public VideoPlayer videoplayer;

        public override void Main() {
            if(GetInputPort("videoplayer").Connection != null){
                videoplayer = GetInputValue<VideoPlayer>("videoplayer");
            }
            // With no connection the field keeps its earlier value, which may be null, and then
            // nothing is called.
            if(videoplayer != null){
                videoplayer.Play();
            }
        }

    }
}
