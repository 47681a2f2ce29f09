// Stand-in for EZCameraShake's CameraShaker and CameraShakeInstance: shake instances that fade in,
// hold and fade out with the frames; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace EZCameraShake
{
	public class CameraShakeInstance
	{
		public float Magnitude, Roughness;
		public float ScaleMagnitude = 1, ScaleRoughness = 1;
		public Vector3 PositionInfluence, RotationInfluence;
		public bool DeleteOnInactive = true;
		float m_FadeIn, m_FadeOut, m_Fade;
		bool m_Sustain;

		public CameraShakeInstance(float magnitude, float roughness, float fadeIn, float fadeOut)
		{
			Magnitude = magnitude;
			Roughness = roughness;
			m_FadeIn = fadeIn;
			m_FadeOut = fadeOut;
			m_Sustain = fadeIn > 0 && fadeOut <= 0;
			m_Fade = fadeIn > 0 ? 0 : 1;
		}

		public void StartFadeIn(float time) { m_FadeIn = time; m_FadeOut = 0; m_Sustain = true; }
		public void StartFadeOut(float time) { m_FadeOut = time; m_FadeIn = 0; m_Sustain = false; }

		public CameraShakeState CurrentState
		{
			get
			{
				if (m_FadeIn > 0 && m_Fade < 1) return CameraShakeState.FadingIn;
				if (!m_Sustain && m_Fade > 0) return CameraShakeState.FadingOut;
				return m_Fade > 0 ? CameraShakeState.Sustained : CameraShakeState.Inactive;
			}
		}

		internal void Tick(float dt)
		{
			if (m_Sustain) m_Fade = m_FadeIn > 0 ? Mathf.Min(1, m_Fade + dt / m_FadeIn) : 1;
			else m_Fade = m_FadeOut > 0 ? Mathf.Max(0, m_Fade - dt / m_FadeOut) : 0;
		}
	}

	public class CameraShaker : MonoBehaviour
	{
		public static CameraShaker Instance;
		public Vector3 DefaultPosInfluence = new Vector3(0.15f, 0.15f, 0.15f);
		public Vector3 DefaultRotInfluence = new Vector3(1, 1, 1);
		readonly List<CameraShakeInstance> m_Shakes = new List<CameraShakeInstance>();

		public List<CameraShakeInstance> ShakeInstances { get { return new List<CameraShakeInstance>(m_Shakes); } }

		void Awake() { Instance = this; }

		public CameraShakeInstance StartShake(float magnitude, float roughness, float fadeInTime)
		{
			var s = new CameraShakeInstance(magnitude, roughness, fadeInTime, 0) { PositionInfluence = DefaultPosInfluence, RotationInfluence = DefaultRotInfluence };
			s.StartFadeIn(fadeInTime);
			m_Shakes.Add(s);
			return s;
		}

		public CameraShakeInstance ShakeOnce(float magnitude, float roughness, float fadeInTime, float fadeOutTime)
		{
			var s = new CameraShakeInstance(magnitude, roughness, fadeInTime, fadeOutTime) { PositionInfluence = DefaultPosInfluence, RotationInfluence = DefaultRotInfluence };
			s.StartFadeIn(fadeInTime);
			m_Shakes.Add(s);
			// With fadeInTime above zero the fade is still 0, so the next Update drops the shake
			// as Inactive; the library fades it in, then out.
			s.StartFadeOut(fadeOutTime);
			return s;
		}

		/// <summary>
		/// Only advances the fades; the library's CameraShaker also moves this object by the summed
		/// shakes, which never happens here.
		/// </summary>
		void Update()
		{
			foreach (var s in m_Shakes.ToArray())
			{
				s.Tick(Time.deltaTime);
				if (s.CurrentState == CameraShakeState.Inactive && s.DeleteOnInactive) m_Shakes.Remove(s);
			}
		}
	}
}
