/// <summary>
/// A UI tween of scale and transparency. The loading view keeps one disabled and enables it to fade
/// out before it is destroyed.
/// </summary>
public class MyTweenControl : UITweenBase
{
}
