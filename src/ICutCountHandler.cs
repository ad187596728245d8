/// <summary>
/// Interface of two parameterless callbacks, one per count and one for exceeding a maximum.
/// </summary>
public interface ICutCountHandler {

	void OnCountOutOfMaxEvent();
	void OnCountEvent();

}
