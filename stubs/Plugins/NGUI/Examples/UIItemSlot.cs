// Stand-in for NGUI's inventory example UIItemSlot: shows an item and swaps it with the held one.
using UnityEngine;

public abstract class UIItemSlot : MonoBehaviour {
	public UISprite icon;
	public UILabel label;

	// The item picked up by a click, shared by every slot, as the cursor holds it.
	static InvGameItem heldItem;

	InvGameItem shownItem;
	string emptyText;

	protected abstract InvGameItem observedItem { get; }
	protected abstract InvGameItem Replace(InvGameItem item);

	/// <summary>
	/// Picks up this slot's item, or puts the held one here.
	/// </summary>
	void OnClick() {
		if (heldItem != null) OnDrop(null);
		else heldItem = Replace(null);
	}

	/// <summary>
	/// Offers the held item to this slot and holds whatever comes back.
	/// </summary>
	void OnDrop(GameObject go) {
		heldItem = Replace(heldItem);
	}

	void Update() {
		InvGameItem item = observedItem;
		if (item == shownItem) return;
		shownItem = item;

		if (label != null) {
			if (emptyText == null) emptyText = label.text;
			label.text = item != null ? item.name : emptyText;
		}
		if (icon != null) {
			icon.enabled = item != null;
			if (item != null) icon.spriteName = item.baseItem.iconName;
		}
	}
}
