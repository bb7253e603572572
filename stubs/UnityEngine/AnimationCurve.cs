// Stand-in for the Unity engine's AnimationCurve and Keyframe (UnityEngine): cubic Hermite curves.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f)
        {
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    public class AnimationCurve
    {
        private readonly List<Keyframe> list = new List<Keyframe>();

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public Keyframe[] keys
        {
            get { return list.ToArray(); }
            set
            {
                list.Clear();
                list.AddRange(value);
                list.Sort((a, b) => a.time.CompareTo(b.time));
            }
        }

        // Weight 0 gives the average of the slopes to both neighbours (Catmull-Rom for even
        // spacing); a weight in -1..1 leans toward the slope to the previous (+) or next (-) key.
        // An end key takes the slope to its single neighbour.
        public void SmoothTangents(int index, float weight)
        {
            Keyframe k = list[index];
            float slope = 0f;
            bool hasPrev = index > 0, hasNext = index < list.Count - 1;
            float prev = hasPrev ? (k.value - list[index - 1].value) / (k.time - list[index - 1].time) : 0f;
            float next = hasNext ? (list[index + 1].value - k.value) / (list[index + 1].time - k.time) : 0f;
            if (hasPrev && hasNext) slope = (1f + weight) * 0.5f * prev + (1f - weight) * 0.5f * next;
            else if (hasPrev) slope = prev;
            else if (hasNext) slope = next;
            k.inTangent = k.outTangent = slope;
            list[index] = k;
        }

        public float Evaluate(float t)
        {
            if (list.Count == 0) return 0f;
            if (t <= list[0].time) return list[0].value;
            if (t >= list[list.Count - 1].time) return list[list.Count - 1].value;
            int i = 0;
            while (list[i + 1].time < t) i++;
            Keyframe a = list[i], b = list[i + 1];
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float dt = b.time - a.time, s = (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
            // Keys are always joined by plain Hermite segments built from their tangents. Unity
            // switches to weighted Bezier segments for keys that have weights set, and it also
            // offers wrap modes other than the clamping done above.
            return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent
                + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
        }
    }
}
