/*
 * Bundles one dressing item's catalog link, cost, icon and equip flag; it counts as unlocked only
 * when a link exists and its item number is nonzero.
 */
using com.puzzle.minigame.model;
using UnityEngine;

public struct DressingData
{
	public GameItem.BasicGameItemsData LinkData;
	public int ItemCost;
	public Sprite ItemIcon;
	public bool Equipping;

	public DressingData(GameItem.BasicGameItemsData linkData, int itemCost, Sprite itemIcon, bool equipping)
	{
		this.LinkData = linkData;
		ItemCost = itemCost;
		ItemIcon = itemIcon;
		Equipping = equipping;
	}

	public bool unlock
	{
		get
		{
			if (LinkData == null)
				return false;
			return LinkData.state.itemNumber != 0;
		}
	}


}
