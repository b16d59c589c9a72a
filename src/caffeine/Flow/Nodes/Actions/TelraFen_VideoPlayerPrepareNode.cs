/*
 * Graph action that calls Prepare on a VideoPlayer to load its content ahead of playback. The
 * player comes from the connected port.
 */
using UnityEngine;
using UnityEngine.Video;
using XNode;

namespace Caffeine.Flow.Nodes.Actions {

    [CreateNodeMenu("Flow/Actions/VideoPlayer/VideoPlayer Prepare ()")]
    public class TelraFen_VideoPlayerPrepareNode : TelraFen_UpdatableNode {
        [Input(ShowBackingValue.Never, ConnectionType.Override, TypeConstraint.Strict)] public VideoPlayer videoplayer;

        public override void Main() {
            if(GetInputPort("videoplayer").Connection != null){
                videoplayer = GetInputValue<VideoPlayer>("videoplayer");
            }
            // With no connection the field keeps its earlier value, which may be null, and then
            // nothing is called.
            if(videoplayer != null){
                videoplayer.Prepare();
            }
        }

    }
}
