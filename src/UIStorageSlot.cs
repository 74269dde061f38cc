using UnityEngine;

/// <summary>
/// Item storage slot -- the item will be pulled from the item storage on Start().
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Storage Slot")]
public class UIStorageSlot : UIItemSlot
{
	public UIItemStorage storage;
	/// <summary>
	/// Index into storage. With no storage the slot is empty and Replace returns the offered item
	/// unchanged.
	/// </summary>
	public int slot = 0;

	/// <summary>
	/// Get the item this slot is linked with.
	/// </summary>

	protected override InvGameItem observedItem { get { return (storage != null) ? storage.GetItem(slot) : null; } }

	/// <summary>
	/// Try to equip the specified item.
	/// </summary>

	protected override InvGameItem Replace (InvGameItem item) { return (storage != null) ? storage.Replace(slot, item) : item; }
}
