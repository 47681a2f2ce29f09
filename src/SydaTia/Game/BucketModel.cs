/*
 * Shows a group's bucket using pooled objects. A new empty bucket is allocated and parented to the
 * owner, and its milk sprites are sized by the fill fraction. A full bucket is animated away and
 * returned to the pool. m_BucketModels holds the live buckets oldest first, while the milk
 * references point at the newest one.
 */
using Ixberex;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System;

namespace SydaTia.Game
{
	public class BucketModel : EntityModel
	{
		private string m_BucketPoolName = "bucket_pool";
		private List<GameObject> m_BucketModels = new List<GameObject>();
		private Transform _trsMilk;
		private SpriteRenderer _milkFront;

		private bool m_BucketMoving;

		public BucketModel(EntityBase owner) : base(owner) { }

		public void GenNewBucket()
		{
			GameObject bucket = TMonoSingleton<GameObjectPoolMgr>.S.Allocate(m_BucketPoolName);
			bucket.name = m_BucketPoolName;
			if (TSingleton<FarmMgr>.S.CurGroupIndex == ((BucketBase)m_Owner).groupID)
			{
				bucket.SetAllLayer(LayerMask.NameToLayer("Default"));
			}
			else
			{
				bucket.SetAllLayer(LayerMask.NameToLayer("OutOfCam"));
			}
			bucket.transform.SetParent(m_Owner.transform);
			ResetBucketTrs(bucket);
			m_BucketModels.Add(bucket);
			_trsMilk = bucket.transform.Find("Milk");
			_milkFront = bucket.transform.Find("Kd_Front").GetComponent<SpriteRenderer>();
			SetMilkPerc(0);
		}

		private void ResetBucketTrs(GameObject obj)
		{
			obj.SetLocalPos(Vector3.zero);
			SpriteRenderer[] renders = obj.GetComponentsInChildren<SpriteRenderer>();
			for (int i = 0; i < renders.Length; i++)
			{
				renders[i].color = Color.white;
				// Undoes the +20 sorting bump that PourFoward adds when a pooled object is reused,
				// so 23 becomes 3. Setting the color to white restores the faded alpha.
				renders[i].sortingOrder %= 10;
			}
			obj.transform.localScale = Vector3.one;
		}

		public void SetMilkPerc(float perc)
		{
			perc = Mathf.Clamp01(perc);
			// At empty, the milk sits at y -0.84 with scale (0.7, 0.43). At full, it sits at y
			// -0.074 with scale (1.13, 1.08).
			_trsMilk.localPosition = new Vector3(_trsMilk.localPosition.x, -0.84f + perc * 0.766f, _trsMilk.localPosition.z);
			_trsMilk.localScale = new Vector3(0.7f + 0.43f * perc, 0.43f + 0.65f * perc, 0);
			_milkFront.size = new Vector2(_milkFront.size.x, 1.13f * perc);
		}

		public void PourFoward(System.Action callback)
		{
			// The bucket slides on X for 0.5 s, then moves on Y while shrinking for 0.5 s, then
			// moves on Z for 0.5 s. The fade runs from 1.0 to 1.5 s. The bucket is recycled and
			// the callback fires only after the last step.
			GameObject fullBucket = m_BucketModels[0];
			m_BucketModels.RemoveAt(0);
			fullBucket.transform.DOKill();
			SpriteRenderer[] renders = fullBucket.GetComponentsInChildren<SpriteRenderer>();
			for (int i = 0; i < renders.Length; i++)
			{
				renders[i].DOKill();
				renders[i].DOColor(new Color(1, 1, 1, 0), 0.5f).SetDelay(1.0f);
				renders[i].sortingOrder += 20;
			}

			fullBucket.transform.DOLocalMoveX(-3.5f, 0.5f).OnComplete(() =>
			{
				fullBucket.transform.DOScale(new Vector3(0.4f, 0.4f, 1f), 0.5f);
				fullBucket.transform.DOLocalMoveY(3.8f, 0.5f).OnComplete(() =>
				{
					fullBucket.transform.DOLocalMoveZ(-0.1f, 0.5f).OnComplete(() =>
					{
						TMonoSingleton<GameObjectPoolMgr>.S.Recycle(m_BucketPoolName, fullBucket);
						callback();
					});
				});
			});
		}
	}
}
