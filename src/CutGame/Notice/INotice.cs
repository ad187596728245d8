namespace CutGame.Notice
{
    /// <summary>
    /// Neither call takes arguments or returns a value, so state lives in the implementer.
    /// </summary>
    public interface INotice
    {
        //打開the notice
        void OnOpen();
		//關閉notice
        void OnClose();
    }
}
