// Stand-in for Destructible2D (Destructible2D): the alpha data a destructible holds and updates; nothing is carved or drawn.
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Destructible2D
{
    public class D2dDestructible : MonoBehaviour
    {
        public byte[] AlphaData = new byte[0];
        public Rect OriginalRectRelative = new Rect(0f, 0f, 1f, 1f);
        public UnityEvent OnAlphaDataModified = new UnityEvent();

        // Whole again: one fully opaque byte per pixel of the sprite's rect.
        public void ReplaceWith(Sprite sprite)
        {
            AlphaData = new byte[(int)sprite.rect.width * (int)sprite.rect.height];
            Array.Fill(AlphaData, (byte)255);
            OnAlphaDataModified.Invoke();
        }

        public void UpdateAlpha(byte[] data, Rect rect)
        {
            AlphaData = (byte[])data.Clone();
            OnAlphaDataModified.Invoke();
        }
    }

    public class D2dExplosion : MonoBehaviour
    {
        public Vector2 StampSize = new Vector2(1f, 1f);
    }
}
