/// <summary>
/// Returns the SlotInfo for a given dress type, glass or hat.
/// </summary>
public interface IGetSlotInfo
{
    SlotInfo GetSlotInfo(GameItem.E_dressType type);
}
