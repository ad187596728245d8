/*
 * A Type extension that returns true when t equals tBase or derives from it, since IsSubclassOf
 * alone excludes equality.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace DG.Tweening
{
	public static class DOTweenAnimationExtensions
	{
        public static bool IsSameOrSubclassOf(this System.Type t, System.Type tBase)
		{
			return t.IsSubclassOf(tBase) || t == tBase;
		}
	}
}
