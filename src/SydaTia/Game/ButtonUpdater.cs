/*
 * Maps a name to a shared ButtonUpdater instance, creating the instance by reflection on its first
 * request. Upgrade rows call UpdateButtonUI on the instance they get back. Subclasses override
 * that method to fill the row's texts, icon and button state.
 */
using Ixberex;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SydaTia.Game
{
    public class ButtonUpdater
    {
        /// <summary>
        /// Cache of one instance per requested name, shared by every caller for the lifetime of the
        /// process.
        /// </summary>
        protected static Dictionary<string, ButtonUpdater> m_UpdaterMap =
            new Dictionary<string, ButtonUpdater>();

        public static ButtonUpdater GetUpdater(string name)
        {
            ButtonUpdater o = null;
            if (false == m_UpdaterMap.TryGetValue(name, out o))
            {
                o = CreateButtonUpdater(name);
                // A failed creation is cached as null too. Later requests for the same name then
                // return null without trying again or logging.
                m_UpdaterMap.Add(name, o);
            }

            return o;
        }

        protected static ButtonUpdater CreateButtonUpdater(string className)
        {
            if (string.IsNullOrEmpty(className))
                return null;

            // Type.GetType needs the namespace-qualified name, such as
            // "SydaTia.Game.CowUpgradeUpdater".
            Type type = Type.GetType(className);
            if (null == type)
            {
                Log.e("Not Find ButtonUpdater Class:" + className);
                return null;
            }

            try
            {
                // Passing true allows a non-public parameterless constructor. A created type that
                // isn't a ButtonUpdater comes back as null through the as cast.
                object o = Activator.CreateInstance(type, true);
                return o as ButtonUpdater;
            }
            catch (Exception e)
            {
                Log.e(e);
            }

            return null;
        }

        /// <summary>
        /// The base version changes nothing, so a plain ButtonUpdater leaves the row as it is.
        /// </summary>
        public virtual void UpdateButtonUI(UpgradeItem item, UpgradeHandler handler)
        {

        }
    }
}
