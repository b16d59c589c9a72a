/*
 * DOTween helpers that animate a transform relative to another transform's position or rotation,
 * or to a fixed rotation, and bind each tween to the moved transform.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.CustomPlugins;
using DG.Tweening.Plugins.Options;
using UnityEngine;

public static class TweenExtensions {

    public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveInTargetLocalSpace(this Transform transform, Transform target, Vector3 targetLocalEndPosition, float duration) {
        // The tweened value is the world-space offset from target; each update adds target's
        // current position back, so target's rotation and scale are not applied.
        var result = DOTween.To(() => transform.position - target.transform.position,
            x => {
                transform.position = x + target.transform.position;
            },
            targetLocalEndPosition, duration);

        // Binds the tween to the moving transform, so DOTween calls that look tweens up by target,
        // such as DOKill, find it.
        result.SetTarget(transform);

        return result;
    }


    public static TweenerCore<Quaternion, Quaternion, NoOptions> DORotateQuaternionLocalSpace(this Transform transform, Transform target, Quaternion endValue, float duration) {
        var result = DOTween.To(PureQuaternionPlugin.Plug(),
            () => Quaternion.Inverse(target.rotation) * transform.rotation,
            x => {
                transform.rotation = target.rotation * x;
            },
            endValue, duration);

        result.SetTarget(transform);

        return result;
    }

    public static TweenerCore<Quaternion, Quaternion, NoOptions> DORotateLocalSpace(this Transform transform, Quaternion target, float duration) {

        // Tweens the rotation relative to the fixed target toward identity, so it ends at target *
        // identity, which is target itself.
        var result = DOTween.To(PureQuaternionPlugin.Plug(),
            () => Quaternion.Inverse(target) * transform.rotation,
            x => {
                transform.rotation = target * x;
            },
            Quaternion.identity, duration);

        result.SetTarget(transform);

        return result;
    }
}
