/*
 * Checks NGUI's inventory example in two settings. In the started game it clicks slots by path
 * under UI Root/Equipment and reads their labels and the models hung on the character. It also
 * builds bare objects after EngineHost.Reset around PlainDatabase's single sword. A click on a
 * slot swaps its item with the held one, which UIItemSlot keeps in a static field, so click
 * sequences move an item from slot to hand to slot.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// NGUI's equipment example in scene 1 (UI Root/Equipment), and its scripts on plain objects.
/// </summary>
public class EquipTests : GameRun, IDisposable {
	const string example = "UI Root/Equipment/";
	const InvBaseItem.Slot weapon = InvBaseItem.Slot.Weapon;

	static InvEquipment Character() {
		return GameObject.Find(example + "Character").GetComponent<InvEquipment>();
	}

	// The object made from the item's prefab at the character's attachment point, if any.
	static Transform Model(string point) {
		Transform t = GameObject.Find(example + "Character/" + point).transform;
		return t.childCount > 0 ? t.GetChild(0) : null;
	}

	// A database (id 0) holding a sword as item 1, and a UI camera to take clicks.
	static InvBaseItem PlainDatabase() {
		EngineHost.Reset();
		new GameObject("Camera").AddComponent<UICamera>();
		// Its id16 of 1 is what an itemIDs entry of 1 resolves to in the tests below.
		InvBaseItem sword = new InvBaseItem { id16 = 1, name = "Sword", slot = weapon, attachment = new GameObject("Sword") };
		new GameObject("Items").AddComponent<InvDatabase>().items.Add(sword);
		return sword;
	}

	// UIItemSlot's held item is static: nothing stays held after a test, however it ended.
	void IDisposable.Dispose() {
		typeof(UIItemSlot).GetField("heldItem", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		// This call binds to an inherited Dispose, not back to this one, because an explicit
		// interface member can't be called by its simple name.
		Dispose();
	}

	[Fact]
	public void TheCharacterWearsItsItemsFromTheStart() {
		StartGame();

		InvEquipment eq = Character();
		Assert.Equal("Sword", eq.GetItem(weapon).baseItem.name);
		Assert.Equal("Shield", eq.GetItem(InvBaseItem.Slot.Shield).baseItem.name);
		Assert.Null(eq.GetComponent<EquipItems>());
		Assert.Equal("Sword(Clone)", Model("Weapon").name);
		Assert.Equal("Shield(Clone)", Model("Shield").name);
		Assert.Equal(eq.GetItem(weapon).name, Text(example + "WeaponSlot/Label"));
	}

	[Fact]
	public void SlotsSwapTheirItemWithTheHeldOne() {
		StartGame();
		InvEquipment eq = Character();
		UIItemStorage storage = GameObject.Find(example + "StorageSlot").GetComponent<UIStorageSlot>().storage;
		InvGameItem first = eq.GetItem(weapon);

		// Picking up the weapon empties the slot, which then shows its slot name, and removes the
		// model.
		Click(example + "WeaponSlot");
		Assert.Null(eq.GetItem(weapon));
		Assert.Equal("Weapon", Text(example + "WeaponSlot/Label"));
		Assert.Null(Model("Weapon"));
		Click(example + "StorageSlot");
		Assert.Same(first, storage.GetItem(0));
		Assert.Equal(first.name, Text(example + "StorageSlot/Label"));

		// A random item of the database until a weapon comes.
		for (int i = 0; i < 50 && eq.GetItem(weapon) == null; i++) Click(example + "RandomItem");
		InvGameItem second = eq.GetItem(weapon);
		Assert.NotNull(second);
		Transform model = Model("Weapon");
		Assert.NotNull(model);

		Click(example + "StorageSlot");
		Assert.Equal("Empty", Text(example + "StorageSlot/Label"));
		// Swapping puts the first item back and hands the second over, while the attached model
		// must stay the very same Transform.
		Click(example + "WeaponSlot");
		Assert.Same(first, eq.GetItem(weapon));
		Assert.Equal(first.name, Text(example + "WeaponSlot/Label"));
		Assert.Same(model, Model("Weapon"));
		Click(example + "StorageSlot");
		Assert.Same(second, storage.GetItem(0));
		Assert.Equal(second.name, Text(example + "StorageSlot/Label"));
	}

	[Fact]
	public void AnUnknownIdIsWarnedAndTheOthersAreEquipped() {
		InvBaseItem sword = PlainDatabase();
		GameObject hero = new GameObject("Hero");
		hero.AddComponent<EquipItems>().itemIDs = new[] { 5, 1 };

		// After one frame the unknown id 5 is only logged, id 1 still equips the sword and
		// EquipItems is gone.
		EngineHost.Frame(0.05f);
		Assert.Contains("Can't resolve the item ID of 5", log.ToString());
		Assert.Same(sword, hero.GetComponent<InvEquipment>().GetItem(weapon).baseItem);
		Assert.Null(hero.GetComponent<EquipItems>());
	}

	[Theory]
	[InlineData(typeof(UIEquipmentSlot))]
	[InlineData(typeof(UIStorageSlot))]
	public void ASlotWithoutEquipmentOrStorageHandsTheItemBack(Type type) {
		InvBaseItem sword = PlainDatabase();
		UIItemStorage storage = new GameObject("Bag").AddComponent<UIItemStorage>();
		InvGameItem item = new InvGameItem(1, sword);
		storage.Replace(0, item);
		UIStorageSlot source = new GameObject("Source").AddComponent<UIStorageSlot>();
		source.storage = storage;
		UIItemSlot lone = (UIItemSlot)new GameObject("Lone").AddComponent(type);
		lone.label = new GameObject("Label").AddComponent<UILabel>();
		lone.label.text = "Empty";
		EngineHost.Frame(0.05f);

		Click("Source");
		Assert.Null(storage.GetItem(0));
		// With nowhere to put the item, the lone slot keeps its Empty label and the item stays
		// held, so the next click on Source puts it back.
		Click("Lone");
		Assert.Equal("Empty", lone.label.text);
		Click("Source");
		Assert.Same(item, storage.GetItem(0));
	}
}
