/*
 * Confirmation dialog whose text and two optional callbacks arrive as OnPanelOpen arguments. The
 * OK button runs the first callback and the Cancel button runs the second, each before the panel
 * closes itself.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;
using DataCenter;
using System;
using Firebase.Analytics;
using DG.Tweening;
using Firebase;

namespace SydaTia.Game
{
    public class MessageShowPanel : AbstractPanel
    {
        [SerializeField] Text m_DescText;
        [SerializeField] Button m_OkButton;
        [SerializeField] Button m_CancelButton;

        Action m_ShowADS;
        Action m_Cancel;
        bool m_IsWatchAds;

        public bool isWatchAds
        {
            get
            {
                return m_IsWatchAds;
            }
        }
        protected override void OnUIInit()
        {
            m_OkButton.onClick.AddListener(OnClickOkButton);
            m_CancelButton.onClick.AddListener(OnClickCancelButton);
            // The font size is fixed at 28 once at init, overriding whatever the prefab sets.
            m_DescText.fontSize = 28;
        }

        void OnClickCancelButton()
        {
            if (m_Cancel != null)
            {
                m_Cancel();
            }
            CloseSelfPanel();
        }

        void OnLevelClean(int key, params object[] param)
        {
            CloseSelfPanel();
        }

        void OnClickOkButton()
        {
            if (m_ShowADS != null)
            {
                m_ShowADS();
            }
            CloseSelfPanel();
        }
        /// <summary>
        /// Arguments are positional: 0 is the text, 1 the OK action and 2 the cancel action. The as
        /// casts give null for a wrong type, and a null callback leaves its button only closing the
        /// panel.
        /// </summary>
        protected override void OnPanelOpen(params object[] args)
        {
            if (args.Length > 0)
            {
                m_DescText.text = args[0] as string;
            }
            if (args.Length > 1)
            {
                m_ShowADS = args[1] as Action;
            }
            if (args.Length > 2)
            {
                m_Cancel = args[2] as Action;
            }
        }
    }
}
