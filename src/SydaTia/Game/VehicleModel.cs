/*
 * Drives the vehicle's visuals. The constructor finds the wheels, fill bar, text label and bucket
 * icons among the owner's children by name. Move and StopMove start and kill looping wheel spins,
 * SetVolumePerc sets or tweens the fill bar with a percentage label, and SetVolumeCount shows
 * bucket icons with an xN label.
 */
using System.Collections.Generic;
using UnityEngine;
using Ixberex;
using DG.Tweening;

namespace SydaTia.Game
{
    public class VehicleModel : EntityModel
    {
        private SpriteRenderer _sprFill;
        private TextMesh _tmRatio;
        /// <summary>
        /// Full width of the fill sprite, read once; fill levels are fractions of this width.
        /// </summary>
        private float _fMaxFill;
        private float _fExpectFill;
        private float _fCurFill;
        private List<Transform> _lstTrsWheels = new List<Transform>();
        private Tweener _tween;
        /// <summary>
        /// Bucket icons, one per child named Np1, Np2 or Np3; a missing child leaves fewer entries.
        /// </summary>
        private List<SpriteRenderer> _npList = new List<SpriteRenderer>();
        public VehicleModel(EntityBase owner) : base(owner)
        {
            owner.transform.GetChildTrsList().ForEach(p =>
            {
                if (p.name == "Wheel")
                {
                    _lstTrsWheels.Add(p);
                }
                else if (p.name == "Fill")
                {
                    _sprFill = p.GetComponent<SpriteRenderer>();
                    if (_sprFill) _fMaxFill = _sprFill.size.x;
                }
                else if (p.name == "Text")
                {
                    _tmRatio = p.GetComponent<TextMesh>();
                }
                else if(p.name == "Np1")
                {
                    _npList.Add(p.GetComponent<SpriteRenderer>());
                }
                else if (p.name == "Np2")
                {
                    _npList.Add(p.GetComponent<SpriteRenderer>());
                }
                else if (p.name == "Np3")
                {
                    _npList.Add(p.GetComponent<SpriteRenderer>());
                }
            });
        }
        /// <summary>
        /// 车车加速表现
        /// </summary>
        public void Move(bool forward)
        {
            var tarRot = forward ? 360 : -360;
            _lstTrsWheels.ForEach(p =>
            {
                // Existing tweens are killed first so that repeated calls do not stack rotations.
                // Each wheel then turns a full circle every 3 seconds, looping until StopMove.
                p.DOKill();
                p.DORotate(new Vector3(0, 0, tarRot), 3, RotateMode.LocalAxisAdd).SetLoops(-1).SetEase(Ease.InOutSine);
            });
        }

        public void StopMove()
        {
            _lstTrsWheels.ForEach(p =>
            {
                p.DOKill();               
            });
        }

        public void SetVolumePerc(float perc, bool immediate = false)
        {
            // Both the fill sprite and the label are needed; without either, nothing changes.
            if(_tmRatio == null || _sprFill == null)
            {
                return;
            }
            _fExpectFill = perc;
            if (immediate)
            {
                // 立刻
                _fCurFill = perc;
                // The width is clamped to between 0 and the maximum; for example, perc 0.456 sets
                // 45.6% of the width and shows 45%.
                _sprFill.size = new Vector2(Mathf.Clamp(_fMaxFill * perc, 0, _fMaxFill), _sprFill.size.y);
                perc = (int)(perc * 100);
                _tmRatio.text = string.Format("{0}%", perc);
            }
            else
            {
                //每次都删除重建会比较好
                DOTween.Kill(_tween);
                // The previous tween is killed so only one runs. The new one moves _fCurFill to
                // the target over 0.3 seconds, updating the width and label at each step.
                _tween = DOTween.To(() => _fCurFill, p =>
                {
                    _fCurFill = p;
                    _sprFill.size = new Vector2(Mathf.Clamp(_fMaxFill * _fCurFill, 0, _fMaxFill), _sprFill.size.y);
                    _tmRatio.text = string.Format("{0}%", (int)(_fCurFill * 100));
                }, _fExpectFill, 0.3f);
            }
        }

        /// <summary>
        /// 设置牛奶车奶桶数量
        /// </summary>
        public void SetVolumeCount(int count, bool imediate = false)
        {
            // Only the label is checked; the bucket icons are assumed to exist.
            if (_tmRatio == null)
            {
                return;
            }
            // Immediate mode sets every icon. Otherwise only icon count-1 fades in over 0.5
            // seconds, and only for counts 1 to 3, which relies on the earlier icons already being
            // visible.
            if(imediate)
            {
                // Example: count 2 with three icons makes the first two opaque and the third
                // transparent.
                for (int i = 0; i < _npList.Count; i++)
                {
                    if (i < count)
                    {
                        _npList[i].color = new Color(1, 1, 1, 1);
                    }
                    else
                    {
                        _npList[i].color = new Color(1, 1, 1, 0);
                    }
                }
            }
            else
            {
                //正常倒入桶的话显示动画效果
                if (count >= 1 && count <= 3)
                    _npList[count - 1].DOColor(new Color(1, 1, 1, 1), 0.5f);
            }
            // The label shows the count even beyond the icons, for example x4.
            _tmRatio.text = $"x{count}";
        }
    }
}
