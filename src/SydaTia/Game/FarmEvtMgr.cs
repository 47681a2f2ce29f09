/*
 * Holds at most one timed event per milking group and event type, in a dictionary keyed by group
 * index and then by FarmEvtType as an int. RegisterEvt takes an event from its type's object pool,
 * starts it with the delay range from TDMilkingEventsTable for that type, and stores it. CheckEvt
 * clears an event only once it has fired. UnRegisterEvt recycles an event and removes its entry.
 */
using System.Collections.Generic;
using Ixberex;

namespace SydaTia.Game {
	public class FarmEvtMgr : TSingleton<FarmEvtMgr> {
		public Dictionary<int, Dictionary<int, MilkingEvts>> _dictMilkingEvts = new Dictionary<int, Dictionary<int, MilkingEvts>>();

		public void RegisterEvt(int groupId, FarmEvtType type, bool force = false) {
			if (_dictMilkingEvts.ContainsKey(groupId)) {
				// An event already registered for this group and type is kept unless force is set.
				// With force it is recycled and replaced.
				if (_dictMilkingEvts[groupId].ContainsKey((int)type) && !force) {
					return;
				}
				// The new event is allocated before the old one is removed. An unlisted type
				// yields null and leaves the dictionary unchanged.
				var evt = AllocateEvtByType(type);
				if (evt != null) {
					if (_dictMilkingEvts[groupId].ContainsKey((int)type) && force) {
						UnRegisterEvt(groupId, type);
					}
					InitEvt(groupId, (int)type, evt);
					_dictMilkingEvts[groupId].Add((int)type, evt);
				}
			}
			else {
				var dict = new Dictionary<int, MilkingEvts>();
				var evt = AllocateEvtByType(type);
				if (evt != null) {
					InitEvt(groupId, (int)type, evt);
					dict.Add((int)type, evt);
					// The group's inner dictionary is stored only when an event was allocated, so
					// no empty group entry is created.
					_dictMilkingEvts.Add(groupId, dict);
				}
			}
		}

		void InitEvt(int id, int typeIndex, MilkingEvts evt) {
			var tDMilkingEvents = TDMilkingEventsTable.GetData(typeIndex);
			// With no table row for the type, the event is still stored but InitEvt is not called,
			// so its timer is not started.
			if (tDMilkingEvents != null) {
				evt.InitEvt(id, tDMilkingEvents.minDeltaTime, tDMilkingEvents.maxDeltaTime);
			}
		}

		MilkingEvts AllocateEvtByType(FarmEvtType type) {
			MilkingEvts evt = null;
			switch (type) {
			case FarmEvtType.Bugs:
				evt = TSingleton<ObjectPool<MilkingEvtBugs>>.S.Allocate();
				break;
			case FarmEvtType.Shit:
				evt = TSingleton<ObjectPool<MilkingEvtShits>>.S.Allocate();
				break;
			case FarmEvtType.MilkBurst:
				evt = TSingleton<ObjectPool<MilkingEvtBurst>>.S.Allocate();
				break;
			}
			return evt;
		}

		public void UnRegisterEvt(int groupId, FarmEvtType type) {
			if (_dictMilkingEvts.ContainsKey(groupId)) {
				var dict = _dictMilkingEvts[groupId];
				// The indexer needs the type to be registered for this group; otherwise it throws
				// KeyNotFoundException.
				dict[(int)type].Recycle2Cache();
				dict.Remove((int)type);
			}
		}

		public void CheckEvt(int groupId, FarmEvtType type) {
			if (_dictMilkingEvts.ContainsKey(groupId)) {
				var innerDict = _dictMilkingEvts[groupId];
				// isFree is set when the event's timer fires, so a click while it is still
				// counting down does nothing.
				if (innerDict.ContainsKey((int)type) && innerDict[(int)type].isFree) {
					innerDict[(int)type].ClearEvt();
				}
			}
		}
	}
}
