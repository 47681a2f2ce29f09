/*
 * Singleton wrapper for native phone features. Its one method makes the device vibrate through
 * Handheld.Vibrate.
 */
using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// 各类手机原生方法集合
    /// </summary>
    public class UtilityMgr : TSingleton<UtilityMgr>
    {
        public UtilityMgr()
        {
        }

        public void Vibrate()
        {
            Handheld.Vibrate();
        }
    }
}
