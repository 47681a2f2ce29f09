/*
 * Loads four effect prefabs into named GameObject pools and spawns pooled instances either in
 * world space under this object or locally under a given parent. InitEffLoader must run first,
 * because PlayEffect allocates from pools by those same names.
 */
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
	public class EffectContol : TMonoSingleton<EffectContol>
	{
	    private ResLoader m_Loader;

		public void InitEffLoader()
		{
			m_Loader = ResLoader.Allocate("EffectControl");

			GameObject eff = m_Loader.LoadSync("Eff_Click") as GameObject;
			GameObjectPoolMgr.S.AddPool("Eff_Click", eff,60,5);

			eff = m_Loader.LoadSync("SkipSmoke") as GameObject;
			GameObjectPoolMgr.S.AddPool("SkipSmoke", eff,5,1);

			eff = m_Loader.LoadSync("StarsFinish") as GameObject;
			GameObjectPoolMgr.S.AddPool("StarsFinish", eff,5,1);

			eff = m_Loader.LoadSync("Eff_Recover") as GameObject;
			GameObjectPoolMgr.S.AddPool("Eff_Recover", eff,5,1);

		}
		public void PlayEffect(Vector3 position,string effectname)
		{
			GameObject eff = GameObjectPoolMgr.S.Allocate(effectname);
			eff.AddMissingComponent<ParticleCtrller>();
			// Keeps the world transform while reparenting, then sets the world position. The
			// overload below sets a local position instead, so that effect follows its parent.
			eff.transform.SetParent(transform,true);
		    eff.transform.position = position;
		}

		public void PlayEffect(Transform parentTrs, Vector3 localPosition, string effectname) {
			GameObject eff = GameObjectPoolMgr.S.Allocate(effectname);
			eff.AddMissingComponent<ParticleCtrller>();
			eff.transform.SetParent(parentTrs);
			eff.transform.localPosition = localPosition;
		}
	}
}
