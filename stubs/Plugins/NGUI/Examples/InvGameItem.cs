// Stand-in for NGUI's inventory example InvGameItem: one item made from a base item.
[System.Serializable]
public class InvGameItem {
	public enum Quality { Broken, Cursed, Damaged, Worn, Sturdy, Polished, Improved, Crafted, Superior, Enchanted, Epic, Legendary }

	public Quality quality = Quality.Sturdy;
	public int itemLevel = 1;

	public InvBaseItem baseItem { get; private set; }

	public string name {
		get { return baseItem != null ? quality + " " + baseItem.name : null; }
	}

	public InvGameItem(int id, InvBaseItem bi) {
		baseItem = bi;
	}
}
