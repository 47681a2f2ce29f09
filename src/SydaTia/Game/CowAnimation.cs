/*
 * Caches the Spine SkeletonAnimation components of a cow's body, tail and milk objects, taken from
 * its CowModel, and exposes their skeleton and animation states. The accessors read the cached
 * fields directly, so the matching Refresh or Load call must come first.
 */
using UnityEngine;
using Spine;
using Spine.Unity;

namespace SydaTia.Game
{
	public class CowAnimation : EntityAnimation
	{
		private CowModel _model;
		private SkeletonAnimation _bodyAnim;
		private SkeletonAnimation _tailAnim;
		private SkeletonAnimation _milkAnim;

		public CowAnimation(EntityBase owner, CowModel model) : base(owner)
		{
			_model = model;
		}

		public SkeletonAnimation CurBodyAnim
		{
			get
			{
				return _bodyAnim;
			}
		}

		public Skeleton CurBodySkeleton
		{
			get
			{
				return _bodyAnim.Skeleton;
			}
		}

		public Spine.AnimationState CurBodyAnimState
		{
			get
			{
				return _bodyAnim.AnimationState;
			}
		}

		public Spine.AnimationState TailAnimState
		{
			get
			{
				return _tailAnim.AnimationState;
			}
		}

		public Spine.AnimationState MilkAnimState
		{
			get
			{
				return _milkAnim.AnimationState;
			}
		}

		public void RefreshAnimRoot()
		{
			// Call this again whenever the model switches its active object, or the body accessors
			// keep returning the old one.
			_bodyAnim = _model.CurActiveModel.GetComponent<SkeletonAnimation>();
		}

		public void LoadTailAnim()
		{
			if (_model.ObjCowTail != null)
			{
				_tailAnim = _model.ObjCowTail.GetComponentInChildren<SkeletonAnimation>();
			}
		}

		public void LoadMilkAnim()
		{
			_milkAnim = _model.ObjCowMilk.GetComponentInChildren<SkeletonAnimation>();
		}
	}
}
