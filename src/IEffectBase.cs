using System;

/// <summary>
/// Callers may omit onComplete, so implementations must accept null.
/// </summary>
public interface IEffectBase
{
	/// <summary>
	/// 动画播放与反向播放
	/// </summary>
	/// <param name="forward"></param>
	/// <param name="onComplete"></param>
	void Play(bool forward, Action onComplete = null);
}
