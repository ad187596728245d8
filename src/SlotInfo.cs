/// <summary>
/// Where a dress item goes on a Spine skeleton: the slot, and the attachment in that slot whose
/// place and size the item's sprite takes.
/// </summary>
public class SlotInfo
{
    public string slotName;
    public string attachmentName;

    public SlotInfo(string slotName, string attachmentName)
    {
        this.slotName = slotName;
        this.attachmentName = attachmentName;
    }
}
