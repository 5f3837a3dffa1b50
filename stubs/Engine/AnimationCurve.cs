// Stand-in for UnityEngine.AnimationCurve and Keyframe: keys evaluated with linear interpolation (tangents ignored),
// clamped at the ends.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Serializable]
	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;

		public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0f; }
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}

	[Serializable]
	public class AnimationCurve
	{
		[SerializeField] List<Keyframe> m_Curve = new List<Keyframe>();

		public AnimationCurve() { }
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public Keyframe[] keys
		{
			get => m_Curve.ToArray();
			set { m_Curve = new List<Keyframe>(value ?? new Keyframe[0]); m_Curve.Sort((a, b) => a.time.CompareTo(b.time)); }
		}
		public int length => m_Curve.Count;
		public Keyframe this[int index] => m_Curve[index];

		public float Evaluate(float time)
		{
			int n = m_Curve.Count;
			if (n == 0) return 0f;
			if (time <= m_Curve[0].time) return m_Curve[0].value;
			if (time >= m_Curve[n - 1].time) return m_Curve[n - 1].value;
			for (int i = 1; i < n; i++)
			{
				Keyframe a = m_Curve[i - 1], b = m_Curve[i];
				// Keys are joined by straight lines here, unlike Unity, which shapes each segment
				// as a Hermite curve built from the keys' tangents.
				if (time <= b.time) return b.time == a.time ? b.value : a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
			}
			return m_Curve[n - 1].value;
		}
	}
}
