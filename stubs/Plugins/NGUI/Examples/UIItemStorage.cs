// Stand-in for NGUI's inventory example UIItemStorage: a fixed number of item places.
using System.Collections.Generic;
using UnityEngine;

public class UIItemStorage : MonoBehaviour {
	public int maxItemCount = 8;

	List<InvGameItem> mItems = new List<InvGameItem>();

	public List<InvGameItem> items {
		get {
			while (mItems.Count < maxItemCount) mItems.Add(null);
			return mItems;
		}
	}

	public InvGameItem GetItem(int slot) {
		return slot < items.Count ? items[slot] : null;
	}

	/// <summary>
	/// Puts the item in the place and returns the previous one; past the last place the item comes back.
	/// </summary>
	public InvGameItem Replace(int slot, InvGameItem item) {
		if (slot >= maxItemCount) return item;
		InvGameItem prev = items[slot];
		items[slot] = item;
		return prev;
	}
}
