// Stand-in for DOTween: there is no renderer to show the frames between, so a move ends at once.
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { OutBounce }

    public class Tweener
    {
        public Tweener SetEase(Ease ease) => this;
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            Vector3 position = target.localPosition;
            position.y = endValue;
            target.localPosition = position;
            return new Tweener();
        }
    }
}
