/// <summary>
/// Pairs an ad action with its ad unit; the error code and message default to zero and empty when
/// omitted.
/// </summary>
public class AdMessage {
    public AdAction action;
    public AdUnit adUnit;
    public int errorCode;
    public string errorMessage;

    public AdMessage(AdAction action, AdUnit adUnit, int errorCode = 0, string errorMessage = "") {
        this.action = action;
        this.adUnit = adUnit;
        this.errorCode = errorCode;
        this.errorMessage = errorMessage;
    }
}
