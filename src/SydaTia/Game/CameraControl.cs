/*
 * Moves a camera rig toward a target each frame and drives screen shake through EZCameraShake.
 * OnSingletonInit finds the Camera and CameraShaker under the rig root. Following runs only after
 * AddCamTarget has supplied a transform and SetFollowState(true) has turned it on. StartShakeCam
 * reuses one long-lived shake instance, fading it in and out and changing its parameters instead
 * of creating a new one. ShakeExtraOnce fires separate one-shot shakes.
 */
using DG.Tweening;
using EZCameraShake;
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
	public class CameraControl : TMonoSingleton<CameraControl>
	{
		[SerializeField]
		private GameObject m_CamRoot;
		[SerializeField]
		private Transform m_TrsCamTarget;
		private bool m_OpenFollow = false;
		[SerializeField]
		private Vector3 m_Offset = new Vector3(0, 0.5f, -2f);
		[SerializeField]
		private float m_SmoothSpeed = 100f;
		private Camera m_Cam;

		public Camera gameplayCamera {
			get { return m_Cam; }
		}

		public Vector3 camPosition {
			get { return m_CamRoot.transform.position; }
			set { m_CamRoot.transform.position = value; }
		}

		public override void OnSingletonInit()
		{
			m_Cam = m_CamRoot.GetComponentInChildren<Camera>();
			m_Shaker = m_CamRoot.GetComponentInChildren<CameraShaker>();
            Log.i("InitCameraMgr");
		}

		public void SetFollowState(bool state) {
			m_OpenFollow = state;
		}

		private void LateUpdate()
		{
			if (m_TrsCamTarget != null && m_OpenFollow)
			{
				// Vector3.Lerp clamps its factor to 1. With a speed of 100 and a 0.016 s frame the
				// factor is 1.6, so the rig lands exactly on target plus offset. Smoothing only
				// shows when speed times deltaTime is below 1.
				m_CamRoot.transform.position = Vector3.Lerp(m_CamRoot.transform.position, m_TrsCamTarget.position + m_Offset, m_SmoothSpeed * Time.deltaTime);
			}
		}

		#region  相机震动
		private CameraShaker m_Shaker;
		private CameraShakeInstance m_ShakeInstance;
		[SerializeField]
		Vector3 m_ShakeCamParams = new Vector3(2f, 15f, 0.1f);


		protected void CleanCam()
		{
			// Lets the shaker drop the instance once it goes inactive, and clears the reference so
			// the next StartShakeCam creates a new one.
			m_ShakeInstance.DeleteOnInactive = true; m_ShakeInstance = null;
		}


		public void AddCamTarget(Transform trsTarget) {
			m_TrsCamTarget = trsTarget;
		}
		/// <summary>
		/// 相机震动
		/// </summary>
		/// <param name="magn">震动强度</param>
		/// <param name="rough">震动速度</param>
		public void StartShakeCam(float magn = 0.1f, float rough = 5f, float fadeInTime = 0.2f)
		{
			if (m_ShakeInstance == null)
			{
				m_ShakeInstance = CameraShaker.Instance.StartShake(magn, rough, fadeInTime);
				// Keeps the instance after it fades out, so later StartShakeCam and StopShakeCam
				// calls can fade this same one in and out.
				m_ShakeInstance.DeleteOnInactive = false;
			}
			else
			{
				//设置震动参数
				m_ShakeInstance.ScaleMagnitude = magn;
				m_ShakeInstance.ScaleRoughness = rough;
				m_ShakeInstance.StartFadeIn(fadeInTime);
			}
		}
		/// <summary>
		/// 相机震动结束
		/// </summary>
		public void StopShakeCam(float fadeOutTime = 0.2f)
		{
			if (m_ShakeInstance != null)
			{
				m_ShakeInstance.StartFadeOut(fadeOutTime);
			}
		}
		/// <summary>
		/// 震动单一物体
		/// </summary>
		public void ShakeExtraOnce(float magn = 0.1f, float rough = 5f, float fadeTime = 0.2f)
		{
			// One-shot shake that uses fadeTime for both fade-in and fade-out, with the shaker's
			// default position and rotation influence.
			var instance = CameraShaker.Instance.ShakeOnce(magn, rough, fadeTime, fadeTime);
			instance.PositionInfluence = m_Shaker.DefaultPosInfluence;
			instance.RotationInfluence = m_Shaker.DefaultRotInfluence;
		}
		#endregion
	}
}
