/*
 * Tests whether a component is of type T or derives from it.
 */
using UnityEngine;
using DG.Tweening;

namespace DG.Tweening
{
    public static class DOTweenAnimationExtensions
    {
        public static bool IsSameOrSubclassOf<T>(this Component t)
        {
            return t is T;
        }
    }
}
