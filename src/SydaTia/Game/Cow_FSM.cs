/*
 * Defines the cow state machine, the model that drives its Spine animations, and the four cow
 * states. CowFSM registers one Drying, Waiting, Resting and Milking instance in the factory under
 * their enum values. On first use, each state's Enter binds the owning CowBase, its CowModel and
 * the group's animation tables, then records itself as the group's last state. It then swaps the
 * body objects and starts body, tail and milk tracks through the model. Milking checks click speed
 * and item bursts each tick to switch between a normal and a bursting animation set. Drying keeps
 * a looping sound and a camera shake running only while its group is the current one.
 */
using UnityEngine;
using Ixberex;
using System.Collections.Generic;
using Random = UnityEngine.Random;
using System;

namespace SydaTia.Game
{
	public class CowFSM : EntityFSM {
		public CowFSM(EntityBase owner) : base (owner)
		{
			
		}

		/// <summary>
		/// Registers one reused instance per state, keyed by the enum value cast to int.
		/// </summary>
		public override void RegisterState()
		{
			m_FSMEntity.stateFactory.RegisterState((int)CowStateEnum.Drying, new CowState_Drying(CowStateEnum.Drying));
			m_FSMEntity.stateFactory.RegisterState((int)CowStateEnum.Waiting, new CowState_Waiting(CowStateEnum.Waiting));
			m_FSMEntity.stateFactory.RegisterState((int)CowStateEnum.Resting, new CowState_Resting(CowStateEnum.Resting));
			m_FSMEntity.stateFactory.RegisterState((int)CowStateEnum.Milking, new CowState_Milking(CowStateEnum.Milking));
		}
	}

	public class CowModel : EntityModel {

        /// <summary>
        /// Only one of the two body objects is active at a time, and _bIsNormal records which one.
        /// </summary>
        private GameObject _objBodyNormal;
        private GameObject _objBodyEmpty;
        private GameObject _objTail;
        /// <summary>
        /// Created by LoadCowOthers, not by the constructor.
        /// </summary>
        private GameObject _objMilk;

        private CowAnimation _anim;

        private int cowId;
        private bool _bIsNormal;

        /// <summary>
        /// Requires children named BodyEmpty and BodyNormal and a CowBase component on the owner.
        /// The animation wrapper must exist before ChangeCowBodyState, which refreshes its root and
        /// applies the normal skin.
        /// </summary>
        public CowModel(EntityBase owner) : base (owner) {
            _objBodyEmpty = owner.transform.Find("BodyEmpty").gameObject;
            _objBodyNormal = owner.transform.Find("BodyNormal").gameObject;

            cowId = owner.transform.GetComponent<CowBase>().cowId;
            _anim = new CowAnimation(owner, this);
            ChangeCowBodyState(true);
		}

        public Spine.AnimationState CurAnimState {
            get { return _anim.CurBodyAnimState; }
        }


        public GameObject CurActiveModel {
            get { return _bIsNormal ? _objBodyNormal : _objBodyEmpty; }
        }

        public string CurBodyAnimName {
            get { return _anim.CurBodyAnim.AnimationName; }
        }

        public GameObject ObjCowTail {
            get { return _objTail; }
        }

        public GameObject ObjCowMilk {
            get { return _objMilk; }
        }

        /// <summary>
        /// Must run after the constructor because it uses _anim; the milk object is instantiated
        /// under the owner before the milk animation is loaded.
        /// </summary>
        public void LoadCowOthers(ResLoader loader, TDCows conf) {
            UnityEngine.Object res;
            res = loader.LoadSync(conf.cowMilkName);
            _objMilk = UnityEngine.Object.Instantiate(res, m_Owner.transform) as GameObject;
            _anim.LoadMilkAnim();
        }

        /// <summary>
        /// 设置动画
        /// </summary>
        /// <param name="normal">是否为挤奶动画</param>
        public void ChangeCowBodyState(bool normal) {
            // Toggles which body is visible, rebinds the animation wrapper, then reapplies the
            // matching skin set; a missing or empty list leaves the current skin in place.
            _bIsNormal = normal;
            _objBodyNormal.SetActive(normal);
            _objBodyEmpty.SetActive(!normal);
            _anim.RefreshAnimRoot();
            List<TDSkin> list = TDSkinTable.getSkinMsgAll(cowId, (!normal) ? "empty" : "normal");
			if (list != null && list.Count > 0) {
				ChangeSkin(list);
			}
        }

        public Spine.TrackEntry PlayBodyAnim(string animName, bool loop = true, int layer = 0) {
            if (_anim != null) {
                return _anim.CurBodyAnimState.SetAnimation(layer, animName, loop);
            }
            return null;
        }

        public Spine.TrackEntry AddBodyAnim(string animName, bool loop = true, int layer = 0, float delay = 0) {
            if (_anim != null) {
                return _anim.CurBodyAnimState.AddAnimation(layer, animName, loop, delay);
            }
            return null;
        }

        /// <summary>
        /// Chains a sequence on one track. The first name replaces the current animation, middle
        /// names play once in order, and only the last name may loop: {enter, loop} plays enter
        /// once and then repeats loop. A one-item array goes to the single-name overload, and an
        /// empty array does nothing.
        /// </summary>
        public void PlayBodyAnim(string[] animName, bool lastLoop = true, int layer = 0) {
            if (_anim != null && animName != null) {
                if (animName.Length == 1) {
                    PlayBodyAnim(animName[0], lastLoop, layer);
                } else if (animName.Length > 1) {
                    _anim.CurBodyAnimState.SetAnimation(layer, animName[0], false);
                    for (int i = 1; i < animName.Length - 1; i++) {
                        _anim.CurBodyAnimState.AddAnimation(layer, animName[i], false, 0);
                    }
                    _anim.CurBodyAnimState.AddAnimation(layer, animName[animName.Length - 1], lastLoop, 0);
                }
            }
        }

        /// <summary>
        /// Every tail method returns early while _objTail is null.
        /// </summary>
        public Spine.TrackEntry PlayTailAnim(string animName, bool loop = true, int layer = 0) {
            if (_objTail != null && _anim != null) {
                return _anim.TailAnimState.SetAnimation(layer, animName, loop);
            }
            return null;
        }

        public Spine.TrackEntry AddTailAnim(string animName, bool loop = true, int layer = 0, float delay = 0) {
            if (_objTail != null && _anim != null) {
                return _anim.TailAnimState.AddAnimation(layer, animName, loop, delay);
            }
            return null;
        }

        public void PlayTailAnim(string[] animName, bool lastLoop = true, int layer = 0) {
            if (_objTail == null) { return; }
            if (_anim != null && animName != null) {
                if (animName.Length == 1) {
                    PlayTailAnim(animName[0], lastLoop, layer);
                } else if (animName.Length > 1) {
                    _anim.TailAnimState.SetAnimation(layer, animName[0], false);
                    for (int i = 1; i < animName.Length - 1; i++) {
                        _anim.TailAnimState.AddAnimation(layer, animName[i], false, 0);
                    }
                    _anim.TailAnimState.AddAnimation(layer, animName[animName.Length - 1], lastLoop, 0);
                }
            }
        }

        /// <summary>
        /// A null or empty name fades track 0 to empty over 0.1 seconds, whatever layer is passed,
        /// and returns null.
        /// </summary>
        public Spine.TrackEntry PlayMilkAnim(string animName, bool loop = true, int layer = 0) {
            if (_anim != null) {
                if (!string.IsNullOrEmpty(animName)) {
                    return _anim.MilkAnimState.SetAnimation(layer, animName, loop);
                } else {
                    _anim.MilkAnimState.SetEmptyAnimation(0, 0.1f);
                }
            }
            return null;
        }

        public void PlayMilkAnims(string[] animName, bool lastLoop = true, int layer = 0) {
            if (_anim != null && animName != null) {
                if (animName.Length == 1) {
                    PlayMilkAnim(animName[0], lastLoop, layer);
                } else if (animName.Length > 1) {
                    _anim.MilkAnimState.SetAnimation(layer, animName[0], false);
                    for (int i = 1; i < animName.Length - 1; i++) {
                        _anim.MilkAnimState.AddAnimation(layer, animName[i], false, 0);
                    }
                    _anim.MilkAnimState.AddAnimation(layer, animName[animName.Length - 1], lastLoop, 0);
                }
            }
        }


        /// <summary>
        /// 设置身体动画进度
        /// </summary>
        /// <param name="speed">倍速</param>
        public void SetBodyAnimationSpeed(float speed) {
            // Tail speed follows body speed so that the two stay in step.
            _anim.CurBodyAnimState.TimeScale = speed;
            if (_objTail != null) {
                _anim.TailAnimState.TimeScale = speed;
            }
        }

        /// <summary>
        /// 设置奶动画进度
        /// </summary>
        /// <param name="speed">倍速</param>
        public void SetMilkAnimationSpeed(float speed) {
            _anim.MilkAnimState.TimeScale = speed;
        }

        /// <summary>
        /// Builds the skin from scratch. A fresh empty skin is set first, so the skin read back is
        /// that empty one, and each listed attachment is copied into it from its named source skin
        /// and slot; entries with no attachment found are skipped. Afterwards the slots are reset
        /// to setup pose and the current animation is reapplied, so the change shows at once.
        /// </summary>
        public void ChangeSkin(List<TDSkin> skins) {
            if (skins == null) {
                return;
            }
            _anim.CurBodyAnim.skeleton.SetSkin(new Spine.Skin("none"));
            var skin = _anim.CurBodyAnim.skeleton.Skin;
            if (skin == null) {
                skin = new Spine.Skin("equip");
            }
			Spine.SkeletonData data = _anim.CurBodyAnim.skeletonDataAsset.GetSkeletonData(true);
            foreach (var s in skins) {
                var findSkin = data.FindSkin(s.skinName);
                int index = data.FindSlotIndex(s.slot);
                var att = findSkin.GetAttachment(index, s.attachment);
                if (att != null) {
                    skin.AddAttachment(index, s.attachment, att);
                }
            }
            _anim.CurBodyAnim.skeleton.SetSkin(skin);
            _anim.CurBodyAnim.skeleton.SetSlotsToSetupPose();
            _anim.CurBodyAnim.AnimationState.Apply(_anim.CurBodyAnim.skeleton);
        }
    }

	public class CowState : FSMState<EntityBase> {
		protected CowStateEnum m_StateEnum;
		/// <summary>
		/// These are bound lazily on the first Enter and then kept, because each registered state
		/// instance is reused every time that state is entered.
		/// </summary>
		protected CowBase m_Mgr;
		protected CowModel m_Model;
		protected TDCowsAnim m_AnimConf;
		protected TDMilksAnim m_MilkAnimConf;

		public CowState(CowStateEnum stateEnum) {
			m_StateEnum = stateEnum;
		}

		public CowStateEnum CurrentStateEnum {
			get { return m_StateEnum; }
		}

		/// <summary>
		/// Binding must happen before the state is recorded, because groupData is read through
		/// m_Mgr.
		/// </summary>
		public override void Enter(EntityBase mgr) {
Debug.Log(m_StateEnum);
            InitState(mgr);
			m_Mgr.groupData.SetCowLastState(m_StateEnum);
		}

		public override void Exit(EntityBase mgr) {
		}

		public override void Execute(EntityBase mgr, float dt) {
			
		}

		/// <summary>
		/// Looks everything up only while m_Mgr is unset, so the model and both animation tables
		/// are fetched once. The model must already exist, so LoadEntityRes has to run before the
		/// first state change.
		/// </summary>
		private void InitState(EntityBase mgr) {
			//先初始化控制器和成员变量
			if (m_Mgr == null) {
				m_Mgr = mgr as CowBase;
                if (m_Model == null) {
                    m_Model = m_Mgr.modelMgr as CowModel;
                }
				if (m_AnimConf == null) {
					m_AnimConf = TDCowsAnimTable.GetData(m_Mgr.groupID);
				}
				if (m_MilkAnimConf == null) {
					m_MilkAnimConf = TDMilksAnimTable.GetData(m_Mgr.groupID);
				}
			}
		}
	}

    //干邑无奶状态
    public class CowState_Drying : CowState
    {

        /// <summary>
        /// Handle of the looping dry sound; -1 means no sound is held.
        /// </summary>
        private int m_DrySound = -1;

        public CowState_Drying(CowStateEnum stateEnum)
            : base(stateEnum)
        {
        }

        public override void Enter(EntityBase mgr)
        {
            base.Enter(mgr);
            m_Model.ChangeCowBodyState(true);
            // The enter animations play once and then hand over to the loop animations on the
            // body, tail and milk tracks.
            m_Model.PlayBodyAnim(new [] { m_AnimConf.dryMilk_Enter, m_AnimConf.dryMilk_Loop });
            m_Model.PlayTailAnim(new [] { "up", "dou" });
            m_Model.PlayMilkAnims(new [] { m_MilkAnimConf.dryMilk_Enter, m_MilkAnimConf.dryMilk_Loop });
            // The sound and the shake start only when this cow's group is the one currently shown.
            if (m_Mgr.groupID == TSingleton<FarmMgr>.S.CurGroupIndex)
            {
                m_DrySound = TMonoSingleton<AudioMgr>.S.PlaySound(TDConstTable.QueryString(ConstType.SOUND_DRY, string.Empty), true);
                TMonoSingleton<CameraControl>.S.StartShakeCam(0.3f, 10, 0.2f);
            }
        }

       

        public override void Execute(EntityBase mgr, float dt)
        {
			// Keeps the sound and shake in step with the shown group: they stop when the current
			// group changes away from this one and restart when it changes back.
			if (m_Mgr.groupID != TSingleton<FarmMgr>.S.CurGroupIndex && m_DrySound > 0) {
				TMonoSingleton<AudioMgr>.S.Stop(m_DrySound);
				TMonoSingleton<CameraControl>.S.StopShakeCam(0.2f);
				m_DrySound = -1;
			} else if (m_Mgr.groupID == TSingleton<FarmMgr>.S.CurGroupIndex && m_DrySound < 0) {
				m_DrySound = TMonoSingleton<AudioMgr>.S.PlaySound(TDConstTable.QueryString(ConstType.SOUND_DRY, string.Empty), true);
				TMonoSingleton<CameraControl>.S.StartShakeCam(0.3f, 10, 0.2f);
			}
        }

        public override void Exit(EntityBase mgr)
        {
            base.Exit(mgr);
            // Plays the dry exit animation on the body and lowers the tail once. A following state
            // that queues its loop with AddBodyAnim lets this exit animation finish first.
            m_Model.PlayBodyAnim(m_AnimConf.dryMilk_Exit);
            m_Model.PlayTailAnim("down", false);
            m_Model.PlayMilkAnim(m_MilkAnimConf.rest, false);
			if (m_DrySound > 0) {
				TMonoSingleton<AudioMgr>.S.Stop(m_DrySound);
				m_DrySound = -1;
			}
			// The shake is stopped even when no sound handle is held.
			TMonoSingleton<CameraControl>.S.StopShakeCam(0.2f);
		}
    }


	public class CowState_Milking : CowState {
		public enum MilkingState { 
			Normal,
			Bursting
		}

		/// <summary>
		/// _eState records which animation set is playing. _bExhausted marks that the heavy burst
		/// animation has started, so it triggers once per burst.
		/// </summary>
		private MilkingState _eState;
		private bool _bExhausted;

		public CowState_Milking(CowStateEnum stateEnum) : base(stateEnum) {

		}

		public override void Enter(EntityBase mgr) {
			base.Enter(mgr);
            m_Model.ChangeCowBodyState(true);
			// Body and tail loops are queued after whatever is already playing, while the milk
			// track is replaced immediately.
			m_Model.AddBodyAnim(m_AnimConf.tickMilk, true, 0, 0);
			m_Model.AddTailAnim("daijiweiba", true, 0, 0);
			m_Model.PlayMilkAnim(m_MilkAnimConf.tickMilk, true, 0);
			_eState = MilkingState.Normal;
			_bExhausted = false;

			// Subscribed on every Enter and removed in Exit, so the handler is attached once per
			// stay in this state.
			m_Model.CurAnimState.Complete += OnCompleteCheck;
		}

		/// <summary>
		/// When a click or burst loop finishes a cycle while click speed is back at 1 and no item
		/// burst is active, this plays the optional click exit and returns to the normal set.
		/// Checking only at loop completion lets the current cycle finish first.
		/// </summary>
		private void OnCompleteCheck( Spine.TrackEntry entry ) {
            if( entry.Animation.Name == m_AnimConf.clickMilk_Loop || entry.Animation.Name == m_AnimConf.burstMilk_Loop ) {
                if( m_Mgr.ClickSpeed <= 1 && _eState == CowState_Milking.MilkingState.Bursting && !m_Mgr.IsItemBursting ) {
                    if( !string.IsNullOrEmpty( m_AnimConf.clickMilk_Exit ) ) {
                        m_Model.PlayBodyAnim( m_AnimConf.clickMilk_Exit );
                    }
                    PlayMilkingAnim( MilkingState.Normal );
                }
            }
		}
		

		public override void Exit(EntityBase mgr) {
			base.Exit(mgr);
			m_Model.SetMilkAnimationSpeed(1);
			m_Model.CurAnimState.Complete -= OnCompleteCheck;
		}

		/// <summary>
		/// Normal clears the exhaustion flag, resets milk speed and queues the tick loop. Bursting
		/// replaces the body animation, prefixing the enter animation when one is configured.
		/// </summary>
		private void PlayMilkingAnim(MilkingState state) {
			_eState = state;

			switch (state) {
			case MilkingState.Normal:
				_bExhausted = false;
				m_Model.SetMilkAnimationSpeed(1);
				m_Model.AddBodyAnim(m_AnimConf.tickMilk, true, 0, 0);
				m_Model.PlayTailAnim("daijiweiba");
				m_Model.PlayMilkAnim(m_MilkAnimConf.tickMilk);
				break;
			case MilkingState.Bursting:
				if (string.IsNullOrEmpty(m_AnimConf.clickMilk_Enter)) {
					m_Model.PlayBodyAnim(m_AnimConf.clickMilk_Loop);
				} else {
					m_Model.PlayBodyAnim(new [] { m_AnimConf.clickMilk_Enter, m_AnimConf.clickMilk_Loop });
				}
				m_Model.PlayTailAnim("wanzhengcankao");
				m_Model.PlayMilkAnim(m_MilkAnimConf.clickMilk);
				break;
			}
		}

		public override void Execute(EntityBase mgr, float dt) {
			base.Execute(mgr, dt);
			switch (_eState) {
			case MilkingState.Normal:
				// Click speed above 1 or an active item burst switches to the burst set.
				if (m_Mgr.ClickSpeed > 1f || m_Mgr.IsItemBursting) {
					if (_eState != MilkingState.Bursting) {
						PlayMilkingAnim(MilkingState.Bursting);
					}
				}
				break;
			case MilkingState.Bursting:
                    // Milk speed follows click speed clamped to 1 through 10. Ten quick clicks
                    // give 3; above 5, which takes 21 quick clicks from 1, the heavy burst
                    // animations switch in once.
                    float cur = Mathf.Clamp(m_Mgr.ClickSpeed, 1, 10);
                    m_Model.SetMilkAnimationSpeed(cur);
					if (cur > 5 && !_bExhausted) {
						_bExhausted = true;
						m_Model.PlayMilkAnim(m_MilkAnimConf.burstMilk);
						m_Model.PlayBodyAnim(m_AnimConf.burstMilk_Loop);
					}
				
				break;
			}
		}
	}

	public class CowState_Resting : CowState {
		public CowState_Resting(CowStateEnum stateEnum) : base(stateEnum) {
		}

		public override void Enter(EntityBase mgr) {
			base.Enter(mgr);
            // Shows the empty body with its empty skin set and queues the empty loop after the
            // current body animation.
            m_Model.ChangeCowBodyState(false);
			m_Model.AddBodyAnim(m_AnimConf.empty, true, 0, 0);
			m_Model.PlayTailAnim("daijiweiba", true, 0);
			m_Model.PlayMilkAnim(m_MilkAnimConf.rest, true, 0);
		}

		public override void Execute(EntityBase mgr, float dt) {
			base.Execute(mgr, dt);
		}
	}

	public class CowState_Waiting : CowState {
		public CowState_Waiting(CowStateEnum stateEnum) : base(stateEnum) {
		}

		public override void Enter(EntityBase mgr) {
			base.Enter(mgr);

            // Uses the normal body with the tick animation replacing the current one, while the
            // milk track plays its rest animation.
            m_Model.ChangeCowBodyState(true);
            m_Model.PlayBodyAnim(m_AnimConf.tickMilk);
            m_Model.PlayTailAnim("daijiweiba");
            m_Model.PlayMilkAnim(m_MilkAnimConf.rest, true);
		}

		public override void Execute(EntityBase mgr, float dt) {
			base.Execute(mgr, dt);
		}
	}
}
