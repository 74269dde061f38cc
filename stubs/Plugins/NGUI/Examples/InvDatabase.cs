// Stand-in for NGUI's inventory example InvDatabase: the items of one database in the scene.
using System.Collections.Generic;
using UnityEngine;

public class InvDatabase : MonoBehaviour {
	// The databases that are enabled in the scene.
	public static List<InvDatabase> list = new List<InvDatabase>();

	public int databaseID = 0;
	public List<InvBaseItem> items = new List<InvBaseItem>();

	void OnEnable() {
		list.Add(this);
	}

	void OnDisable() {
		list.Remove(this);
	}

	/// <summary>
	/// The id packs the database's id in the high 16 bits and the item's id16 in the low ones.
	/// </summary>
	public static InvBaseItem FindByID(int id32) {
		InvDatabase db = list.Find(d => d.databaseID == (id32 >> 16));
		return db != null ? db.items.Find(i => i.id16 == (id32 & 0xFFFF)) : null;
	}
}
