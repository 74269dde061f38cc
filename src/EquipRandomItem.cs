using UnityEngine;

/// <summary>
/// Example script showing how an item can be equipped on game objects at start.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick()
	{
		if (equipment == null) return;
		// Items always come from the first database in InvDatabase.list, which must hold at least
		// one entry.
		var items = InvDatabase.list[0].items;
		if (items.Count == 0) return;

		int qualityLevels = 12;
		// Integer Random.Range excludes items.Count, so index always stays inside the list.
		int index = Random.Range(0, items.Count);
		var bi = items[index];
		
		InvGameItem item = new InvGameItem(index, bi);
		item.quality = (InvGameItem.Quality)Random.Range(0, qualityLevels);
		item.itemLevel = NGUITools.RandomRange(bi.minItemLevel, bi.maxItemLevel);
		equipment.Equip(item);
	}
}
