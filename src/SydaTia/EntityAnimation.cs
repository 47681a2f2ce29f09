/*
 * Holds an entity's owner plus its current animation name, speed and finish callback; only the
 * constructor sets anything.
 */
using UnityEngine;

using System;

using Ixberex;

namespace SydaTia
{
	namespace Game
	{
		public class EntityAnimation {
			protected EntityBase m_Owner;
			protected string m_CurAnimName;
			protected float m_CurAnimSpeed;
			protected Action m_CallbackAnimOver;

			public EntityAnimation(EntityBase owner)
			{
				m_Owner = owner;
			}
		}
	}
}
