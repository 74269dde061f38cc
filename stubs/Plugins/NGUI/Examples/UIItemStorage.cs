// Stand-in for NGUI's inventory example UIItemStorage: item places by index.
using System.Collections.Generic;
using UnityEngine;

public class UIItemStorage : MonoBehaviour {
	Dictionary<int, InvGameItem> mItems = new Dictionary<int, InvGameItem>();

	public InvGameItem GetItem(int slot) {
		InvGameItem item;
		mItems.TryGetValue(slot, out item);
		return item;
	}

	/// <summary>
	/// Puts the item in the place and returns the previous one.
	/// </summary>
	public InvGameItem Replace(int slot, InvGameItem item) {
		InvGameItem prev = GetItem(slot);
		mItems[slot] = item;
		return prev;
	}
}
