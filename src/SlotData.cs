/*
 * Records whether one slot is open and which unit it holds.
 */
using UnityEngine;

public class SlotData
{
	public bool isOpen = false;
	public UnitID allocatedUnitID;

	public void SetAllocateUnitID(UnitID unitID) { allocatedUnitID = unitID; }
	public void SetOpen(bool isOpen) { this.isOpen = isOpen; }
}
