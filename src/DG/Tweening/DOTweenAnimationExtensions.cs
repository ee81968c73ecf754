/*
 * Adds one extension method that tests whether a Component is of type T, subclasses and interfaces
 * included.
 */
using System;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
#pragma warning disable 1591
namespace DG.Tweening
{
    public static class DOTweenAnimationExtensions
    {
        public static bool IsSameOrSubclassOf<T>(this Component t)
        {
            // An is test on a null component gives false.
            return t is T;
        }
    }
}
