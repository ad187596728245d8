/*
 * Holds the player's per-item states in a list and looks them up by item ID. The list constructor
 * takes each item's state and writes the item's ID into it. Find returns the first state with a
 * matching ID, or null.
 */
using GameItem;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayerGameItemStateDataBase {

    public List<PlayerGameItemState> state;

    public PlayerGameItemStateDataBase() {
        this.state = new List<PlayerGameItemState>();
    }
    public PlayerGameItemStateDataBase(List<BasicGameItemsData> gameItems) {
        if (gameItems != null) {
            this.state = new List<PlayerGameItemState>();
            foreach (var item in gameItems) {
                var itemState = item.state;
                // The state is a reference type, so this writes the ID into the item's own state
                // object as well.
                itemState.itemID = item.ID;
                this.state.Add(itemState);
            }
        }
    }

    public PlayerGameItemState Find(int ID) {
        return this.state.FirstOrDefault(x => x.itemID == ID);
    }
}
