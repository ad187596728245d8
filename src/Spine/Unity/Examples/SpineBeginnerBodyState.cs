/*
 * Declares three enum values, Idle, Running and Jumping, numbered zero to two.
 */
using Spine;
using Spine.Unity;
using UnityEngine;
namespace Spine.Unity.Examples {
	public enum SpineBeginnerBodyState { Idle, Running, Jumping }
}
