/*
 * Shows a label and can move it to a target Y over 0.3 seconds before closing; closing puts the
 * label back at its origin and clears its text.
 */
using DG.Tweening;
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class ScoreFloatMsgPanel : AbstractPanel
    {
        [SerializeField] Text m_FloatMsgLabel;
        [SerializeField] Vector2 m_OriginPosition;

        protected override void OnPanelOpen(params object[] args)
        {
            m_FloatMsgLabel.text = args[0] as string;

            // args[0] must exist. args[1] must be a boxed float, or the unboxing cast throws;
            // without args[1] no tween runs and the panel stays open.
            if (args.Length > 1)
            {
                //执行动画            
                DOTween.Sequence()
                .Append(m_FloatMsgLabel.rectTransform.DOMoveY((float)args[1], 0.3f))
                .OnComplete(() =>
                {
                    CloseSelfPanel();
                });
            }
        }

        protected override void OnClose()
        {
            m_FloatMsgLabel.transform.position = m_OriginPosition;
            m_FloatMsgLabel.text = string.Empty;
        }
    }
}
