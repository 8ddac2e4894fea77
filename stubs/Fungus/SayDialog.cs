// A replacement for Fungus: the say dialog and the camera controller's screen fade.
using System;
using System.Collections;
using UnityEngine;

namespace Fungus
{
    public class SayDialog : MonoBehaviour
    {
        public static SayDialog GetSayDialog()
        {
            // With no SayDialog in the scene this returns null; Fungus instead spawns one from its
            // default prefab.
            return FindObjectOfType<SayDialog>();
        }
    }

    public class CameraController : MonoBehaviour
    {
        public bool waiting;
        public Texture2D screenFadeTexture;
        // 0 clear, 1 covered by screenFadeTexture.
        public float fadeAlpha;

        public static CameraController GetInstance()
        {
            CameraController controller = FindObjectOfType<CameraController>();
            if (controller == null)
            {
                controller = new GameObject("CameraController").AddComponent<CameraController>();
            }
            return controller;
        }

        public static Texture2D CreateColorTexture(Color color, int width, int height)
        {
            Texture2D texture = new Texture2D(width, height);
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    texture.SetPixel(x, y, color);
                }
            }
            texture.Apply();
            return texture;
        }

        // Each call runs its own fade from the current alpha; the action follows when it ends.
        public void Fade(float targetAlpha, float duration, Action onComplete)
        {
            StartCoroutine(DoFade(fadeAlpha, targetAlpha, duration, onComplete));
        }

        IEnumerator DoFade(float from, float to, float duration, Action onComplete)
        {
            double t = 0;
            while (t < duration)
            {
                yield return null;
                t += Time.deltaTime;
                fadeAlpha = Mathf.Lerp(from, to, (float)(t / duration));
            }
            fadeAlpha = to;
            if (onComplete != null)
            {
                onComplete();
            }
        }
    }
}
