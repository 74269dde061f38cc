// Stand-in for NGUI's inventory example InvEquipment: the items worn in each slot.
using UnityEngine;

public class InvEquipment : MonoBehaviour {
	InvGameItem[] items = new InvGameItem[(int)InvBaseItem.Slot._LastDoNotUse];

	/// <summary>
	/// Puts the item in its slot and returns the one it replaces; an item without a slot comes back.
	/// </summary>
	public InvGameItem Equip(InvGameItem item) {
		if (item == null || item.baseItem == null) return item;
		return Replace(item.baseItem.slot, item);
	}

	/// <summary>
	/// Puts the item (or nothing) in the slot and returns the previous one. The attachment points
	/// below this object for that slot show the item's prefab. An item of another slot comes back.
	/// </summary>
	public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item) {
		InvBaseItem baseItem = item != null ? item.baseItem : null;
		if (slot == InvBaseItem.Slot.None || (baseItem != null && baseItem.slot != slot)) return item;

		InvGameItem prev = items[(int)slot];
		items[(int)slot] = item;

		foreach (InvAttachmentPoint ap in GetComponentsInChildren<InvAttachmentPoint>()) {
			if (ap.slot == slot) ap.Attach(baseItem != null ? baseItem.attachment : null);
		}
		return prev;
	}

	public InvGameItem GetItem(InvBaseItem.Slot slot) {
		return items[(int)slot];
	}
}
