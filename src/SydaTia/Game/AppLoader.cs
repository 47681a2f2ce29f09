/*
 * Awake reads ApplicationMgr.S and logs its type name. Start then destroys this object.
 */
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
	public class AppLoader : MonoBehaviour
	{
		private void Awake ()
		{
			Log.i("Init[{0}]", ApplicationMgr.S.GetType().Name);
		}
		
		private void Start()
		{
			// 销毁资源加载器自身
			Destroy(gameObject);
		}
	}
}
