/*
 * Guide step that waits for the player to switch on a toggle located by the given finder, then
 * finishes the step. If no node or no Toggle component is found, no listener is attached.
 */
using UnityEngine;
using Ixberex;
using UnityEngine.UI;
using UnityEngine.Events;
namespace SydaTia.Game
{
	public class ToggleCommand : AbstractGuideCommand
	{
		private IUINodeFinder m_Finder;
		private Toggle m_TargetToggle;

		public ToggleCommand(){}

		public override void SetParam(object[] param){
			m_Finder = param[0] as IUINodeFinder;
		}

		protected override void OnStart (){
			Transform target = m_Finder.FindNode(false);
			if(target == null){
				return;
			}
			m_TargetToggle = target.GetComponent<Toggle>();
			if(m_TargetToggle == null){
				return;
			}
			m_TargetToggle.onValueChanged.AddListener(OnClickTargetToggle);
		}

		protected override void OnFinish (bool forceClean){
			if(m_TargetToggle != null){
				m_TargetToggle.onValueChanged.RemoveListener(OnClickTargetToggle);
				m_TargetToggle = null;
			}
		}

		protected void OnClickTargetToggle(bool isOn){
			if(isOn){
				// Detaching and clearing before FinishStep leaves a later OnFinish nothing to
				// remove. Switching the toggle off never ends the step.
				m_TargetToggle.onValueChanged.RemoveListener(OnClickTargetToggle);
				m_TargetToggle = null;
				FinishStep();
			}
		}

	}
}
