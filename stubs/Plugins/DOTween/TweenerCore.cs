/*
 * Stand-in for DOTween's typed tweener and its getter/setter delegates (DG.Tweening.Core), and the
 * plugin option types that name its third type argument (DG.Tweening.Plugins.Options).
 */
namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public class TweenerCore<T1, T2, TPlugOptions> : Tweener { }
}

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions { }
    public struct VectorOptions { }
    public struct ColorOptions { }
}
