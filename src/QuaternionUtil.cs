/*
 * Eases a rotation toward a target by smoothing each quaternion component with Mathf.SmoothDamp
 * and renormalizing, keeping the per-component rates in the caller's deriv between calls.
 */
using UnityEngine;

public static class QuaternionUtil
{
    // Quaternion SmoothDamp
    public static Quaternion SmoothDamp(Quaternion rot, Quaternion target, ref Quaternion deriv, float time)
    {
        // account for double-cover
        var dot = Quaternion.Dot(rot, target);
        // Negating all four components gives the same rotation, so flipping the target when the
        // dot is not positive keeps the blend on the shorter arc.
        var multi = dot > 0f ? 1f : -1f;
        target.x *= multi;
        target.y *= multi;
        target.z *= multi;
        target.w *= multi;
        // smooth damp (nlerp approx)
        var result = new Vector4(
            Mathf.SmoothDamp(rot.x, target.x, ref deriv.x, time),
            Mathf.SmoothDamp(rot.y, target.y, ref deriv.y, time),
            Mathf.SmoothDamp(rot.z, target.z, ref deriv.z, time),
            Mathf.SmoothDamp(rot.w, target.w, ref deriv.w, time)
        ).normalized;
        // compute deriv
        var dtInv = 1f / Time.deltaTime;
        // The rates are rewritten from the normalized step actually taken, replacing what
        // SmoothDamp stored, so the next call continues from the real motion.
        deriv.x = (result.x - rot.x) * dtInv;
        deriv.y = (result.y - rot.y) * dtInv;
        deriv.z = (result.z - rot.z) * dtInv;
        deriv.w = (result.w - rot.w) * dtInv;
        return new Quaternion(result.x, result. y, result.z, result.w);
    }
}
