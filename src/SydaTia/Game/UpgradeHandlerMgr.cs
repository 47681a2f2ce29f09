/*
 * Builds upgrade handlers by reflection from the upgrade items table and indexes them by button id
 * and group id for lookup. InitAllHandler must run first, because InitValue, InitAsNewPlayer and
 * GetHandlersById all read the structures it creates. Rows whose class name is empty or cannot be
 * created get no handler and are left out of both the list and the index.
 */
using System.Collections.Generic;
using Ixberex;
using System;

namespace SydaTia.Game
{
    public class UpgradeHandlerMgr : TSingleton<UpgradeHandlerMgr>
    {
        private List<UpgradeHandler> m_UpgradeHandlerList;

        /// <summary>
        /// Nested index: button id, then group id, then the handlers for that pair. A group id of
        /// -1 acts as the default for a button.
        /// </summary>
        private Dictionary<int, Dictionary<int, List<UpgradeHandler>>> m_DevidedUpgradeHandlers;

        public List<UpgradeHandler> upgradeHandlerList
        {
            get { return m_UpgradeHandlerList; }
        }

        /// <summary>
        /// If a button has no entry for the given group, the -1 entry is used, and null comes back
        /// when neither exists. For example, with handlers only under -1 for button 5, asking for
        /// button 5 and group 2 returns the -1 list.
        /// </summary>
        public List<UpgradeHandler> GetHandlersById(int btnId, int groupId = -1)
        {
            Dictionary<int, List<UpgradeHandler>> handlerDic = null;
            m_DevidedUpgradeHandlers.TryGetValue(btnId, out handlerDic);
            if (handlerDic != null)
            {
                if (handlerDic.ContainsKey(groupId))
                {
                    return handlerDic[groupId];
                }
                else if (handlerDic.ContainsKey(-1))
                {
                    return handlerDic[-1];
                }
            }

            return null;
        }

        /// <summary>
        /// Get all upgrade items and create their handlers
        /// Initialize instance of all upgrade handler
        /// </summary>
        public void InitAllHandler()
        {
            m_UpgradeHandlerList = new List<UpgradeHandler>();
            m_DevidedUpgradeHandlers = new Dictionary<int, Dictionary<int, List<UpgradeHandler>>>();

            List<TDUpgradeItems> upgradeItems = TDUpgradeItemsTable.dataList;
            for (int i = 0; i < upgradeItems.Count; i++)
            {
                TDUpgradeItems data = upgradeItems[i];
                UpgradeHandler handler = CreateItemHandler(data.handler);
                if (handler != null)
                {
                    m_UpgradeHandlerList.Add(handler);
                    // The handler is indexed before SetInfo is called; both happen only for
                    // handlers that were created.
                    GetGroupedUpgrades(data, handler);
                    handler.SetInfo(data);
                }
            }
        }

        private void GetGroupedUpgrades(TDUpgradeItems data, UpgradeHandler handler)
        {
            if (m_DevidedUpgradeHandlers.ContainsKey(data.btnId))
            {
                Dictionary<int, List<UpgradeHandler>> d = m_DevidedUpgradeHandlers[data.btnId];
                // Rows sharing a button and group are added to one list in table order, so
                // duplicates are kept, not replaced.
                if (d.ContainsKey(data.groupId))
                {
                    d[data.groupId].Add(handler);
                }
                else
                {
                    d.Add(data.groupId, new List<UpgradeHandler> { handler });
                }
            }
            else
            {
                Dictionary<int, List<UpgradeHandler>> newDic = new Dictionary<int, List<UpgradeHandler>>();
                newDic.Add(data.groupId, new List<UpgradeHandler> { handler });
                m_DevidedUpgradeHandlers.Add(data.btnId, newDic);
            }
        }

        public void InitAsNewPlayer()
        {
            for (int i = 0; i < m_UpgradeHandlerList.Count; i++)
            {
                m_UpgradeHandlerList[i].InitAsNewPlayer();
            }
        }

        public void InitValue()
        {
            for (int i = 0; i < m_UpgradeHandlerList.Count; i++)
            {
                m_UpgradeHandlerList[i].InitValue();
            }
        }

        /// <summary>
        /// Create upgrade item handler
        /// </summary>
        protected UpgradeHandler CreateItemHandler(string className)
        {
            if (string.IsNullOrEmpty(className))
            {
                return null;
            }

            // Type.GetType with a plain name searches only the calling assembly and mscorlib, so a
            // class elsewhere needs an assembly-qualified name in the table.
            Type t = Type.GetType(className);
            if (t == null)
            {
                Log.e("Not Find Handler Class:" + className);
                return null;
            }

            try
            {
                // Passing true allows a non-public parameterless constructor. A type that is not
                // an UpgradeHandler gives null through the as cast, and any exception is logged
                // and gives null.
                object obj = System.Activator.CreateInstance(t, true);
                return obj as UpgradeHandler;
            }
            catch (Exception e)
            {
                Log.e(e);
            }

            return null;
        }
    }
}
