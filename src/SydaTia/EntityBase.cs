/*
 * Gives a scene entity a state machine and a model. Tick advances the machine's current state by
 * the frame time, and ChangeEntityState switches the state by key. Both do nothing until a
 * subclass assigns m_FSM. EntityFSM builds a machine bound to its owner with a fresh state
 * factory, and subclasses fill that factory in RegisterState.
 */
using UnityEngine;

using Ixberex;

namespace SydaTia {
	namespace Game {
		public class EntityBase : MonoBehaviour {
			protected EntityFSM m_FSM;
			protected EntityModel m_EntityModel;

			public EntityModel modelMgr {
				get { return m_EntityModel; }
			}

			public virtual void Tick(float deltaTime)
			{
				if (m_FSM != null) {
					m_FSM.fsmMachine.UpdateState(deltaTime);
				}
			}

			public void ChangeEntityState<K>(K key, bool forceCreate = false) where K : System.IConvertible {
				if (m_FSM != null) {
					m_FSM.fsmMachine.SetCurrentStateByID(key, forceCreate);
				}
			}
		}

		public class EntityFSM {
			protected EntityBase m_Owner;
			protected FSMStateMachine<EntityBase> m_FSMEntity;
			
			public EntityFSM(EntityBase owner) {
				m_Owner = owner;
				m_FSMEntity = new FSMStateMachine<EntityBase>(m_Owner);
				m_FSMEntity.stateFactory = new FSMStateFactory<EntityBase>(false);
			}

			public FSMStateMachine<EntityBase> fsmMachine {
				get { return m_FSMEntity; }
			}

			public virtual void RegisterState() {

			}
		}

		public class EntityModel {
			protected EntityBase m_Owner;

			public EntityModel(EntityBase owner) {
				m_Owner = owner;
			}
		}
	}
}
