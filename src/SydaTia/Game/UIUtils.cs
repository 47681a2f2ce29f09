/*
 * Static helpers that open a message panel through UIMgr, fetch it with FindPanel and pass it the
 * text. The floating message is given zero for both vector arguments, and the pop message gets the
 * caller's start position.
 */
using UnityEngine;
using Ixberex;
using System.Xml.Serialization;

namespace SydaTia.Game
{
    public class UIUtils
    {
        /// <summary>
        /// 弹浮窗
        /// </summary>
        /// <param name="content"></param>
        public static void ShowFloatingMsg(string content)
        {
            TMonoSingleton<UIMgr>.S.OpenPanel(EngineUI.FloatMessagePanel);
            FloatMessagePanel panel = TMonoSingleton<UIMgr>.S.FindPanel(EngineUI.FloatMessagePanel) as FloatMessagePanel;
            panel.PlayFloatMessage(content, Vector3.zero, Vector3.zero);
        }

        public static void ShowPopMsg(string content, Vector3 startPos)
        {
            TMonoSingleton<UIMgr>.S.OpenPanel(UIID.PopMsgPanel);
            PopMsgPanel panel = TMonoSingleton<UIMgr>.S.FindPanel(UIID.PopMsgPanel) as PopMsgPanel;
            // PopMsgPanel then shows the message at once, or queues it if another message appeared
            // within the last 0.1 seconds.
            panel.PlayFloatMessage(content, startPos);
        }
    }
}
