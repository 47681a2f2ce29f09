/*
 * Shows floating pop messages, at most one every 0.1 seconds of real time. A message that arrives
 * too soon is pushed onto a stack, and while the panel is open Update pops one whenever the
 * interval has passed, so queued messages show newest first. Each shown message is a pooled text
 * item that fades out, grows to scale 1 and rises 100 units over 0.5 seconds before it goes back
 * to the pool. The panel closes itself once the stack is empty and no item is still animating.
 */
using DG.Tweening;
using Ixberex;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace SydaTia.Game
{
    public class PopMsgPanel : AbstractPanel
    {
        [SerializeField] GameObject m_Prefab;
        [SerializeField] Transform m_Root;
        private Vector3 m_StartPos;
        Stack<PopMsg> m_MsgList;
        float m_AnimTime = 0.5f;
        float m_SendOffsetTime = 0.1f;
        GameObjectPool m_GameObjectPool;
        float m_LastSendTime;
        Color m_InitColor;
        Vector3 m_InitScale;
        int m_AnimItemCount;
        public override int sortIndex
        {
            get
            {
                return 20000001;
            }
        }

        bool m_IsOpen;

        protected override void OnUIInit()
        {
            m_MsgList = new Stack<PopMsg>();
            m_GameObjectPool = TMonoSingleton<GameObjectPoolMgr>.S.CreatePool("PopMsgPool", m_Prefab, -1, 5, TSingleton<UIPoolStrategy>.S);
            // The prefab is hidden, and its scale and text color are kept as the reset values for
            // every reused item, because pooled items come back faded.
            m_Prefab.SetActive(false);
            m_InitScale = m_Prefab.transform.localScale;
            Text text = m_Prefab.GetComponent<Text>();
            m_InitColor = text.color;
        }

        protected override void OnOpen()
        {
            m_IsOpen = true;
        }

        protected override void OnClose()
        {
            m_IsOpen = false;
        }

        protected override void BeforDestroy()
        {
            if (m_GameObjectPool != null)
            {
                m_GameObjectPool.RemoveAllObject(true, false);
                m_GameObjectPool = null;
            }
        }
        public void PlayFloatMessage(string msg, Vector3 from)
        {
            // While the application is quitting, the message is dropped instead of queued.
            if (MonoSingleton.isApplicationQuit)
            {
                return;
            }
            FloatMsg msgVo = new FloatMsg();
            msgVo.message = msg;
            if (!CheckIsShowAble())
            {
                PopMsg item = new PopMsg();
                item.position = from;
                item.msg = msgVo;
                m_MsgList.Push(item);
            }
            else
            {
                ShowMsg(msgVo, from);
            }
        }

        bool CheckIsShowAble()
        {
            // This uses real time, so it ignores the time scale. Example: if the last message
            // showed at 3.00 s, a call at 3.05 s gives 0.05, which is not above 0.1, so the
            // message is queued; at 3.11 s it shows.
            if (Time.realtimeSinceStartup - m_LastSendTime > m_SendOffsetTime)
            {
                return true;
            }
            return false;
        }

        void ShowMsg(FloatMsg msgVo, Vector3 pos)
        {
            GameObject item = m_GameObjectPool.Allocate();
            // If the pool returns nothing, the message is lost and m_LastSendTime stays unchanged.
            if (item)
            {
                m_AnimItemCount++;
                var msgItem = item.GetComponent<FloatMessageItem>();
                msgItem.SetFloatMsg(msgVo);
                item.transform.SetParent(m_Root, true);
                item.transform.localPosition = pos;
                item.transform.localScale = m_InitScale;
                Text label = item.GetComponent<Text>();
                label.color = m_InitColor;
                label.DOColor(new Color(m_InitColor.r, m_InitColor.g, m_InitColor.b, 0f), m_AnimTime);
                item.transform.DOScale(1f, m_AnimTime);
                // The counter raised above drops only here, when the move tween completes, and
                // this is how Update knows that no item is still animating.
                item.transform.DOLocalMoveY(pos.y + 100f, m_AnimTime).SetEase(Ease.OutSine).OnComplete(() =>
                {
                    m_GameObjectPool.Recycle(item);
                    m_AnimItemCount--;
                });
                m_LastSendTime = Time.realtimeSinceStartup;
            }
        }
        void Update()
        {
            if (!m_IsOpen)
            {
                return;
            }
            if (m_MsgList.Count > 0)
            {
                if (CheckIsShowAble())
                {
                    PopMsg vo = m_MsgList.Pop();
                    ShowMsg(vo.msg, vo.position);
                }
            }
            else
            {
                if (m_AnimItemCount == 0)
                {
                    CloseSelfPanel();
                }
            }
        }
        public class PopMsg
        {
            public Vector3 position;
            public FloatMsg msg;
        }
    }
}
