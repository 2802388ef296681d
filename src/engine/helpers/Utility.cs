using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace engine.helpers
{
    public static class Utility
    {
        private static readonly double _epochAtStart = (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;

        /// <summary>
        /// Shared time in seconds: Unix time when the app started plus the game time since.
        /// </summary>
        public static double Time
        {
            get { return _epochAtStart + UnityEngine.Time.time; }
        }

        /// <summary>
        /// The number with its thousands separated: 1234567 and "." give "1.234.567".
        /// </summary>
        public static string GetNumberSeparateFormat(long value, string separator)
        {
            string digits = Math.Abs(value).ToString();
            var result = new StringBuilder(value < 0 ? "-" : string.Empty);
            for (int i = 0; i < digits.Length; i++)
            {
                if (i > 0 && (digits.Length - i) % 3 == 0)
                {
                    result.Append(separator);
                }
                result.Append(digits[i]);
            }
            return result.ToString();
        }

        /// <summary>
        /// Moves the depth of every NGUI widget under root by delta.
        /// </summary>
        public static void UpdateTransformDepth(Transform root, int delta)
        {
            foreach (var widget in root.GetComponentsInChildren<UIWidget>(true))
            {
                widget.depth += delta;
            }
        }

        public static void SetShaderRecursive(Transform root, Shader shader)
        {
            foreach (var renderer in root.GetComponentsInChildren<Renderer>(true))
            {
                renderer.material.shader = shader;
            }
        }
    }

    public static class MathUtility
    {
        /// <summary>
        /// The point projected onto the plane through p1, p2 and p3.
        /// </summary>
        public static Vector3 GetProjectionOnPlane(Vector3 p1, Vector3 p2, Vector3 p3, Vector3 point)
        {
            Vector3 normal = Vector3.Cross(p2 - p1, p3 - p1).normalized;
            return point - normal * Vector3.Dot(point - p1, normal);
        }
    }

    public static class Extensions
    {
        /// <summary>
        /// Fisher-Yates shuffle with UnityEngine.Random.
        /// </summary>
        public static void Shuffle<T>(this IList<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = UnityEngine.Random.Range(0, i + 1);
                T item = list[i];
                list[i] = list[j];
                list[j] = item;
            }
        }

        public static bool IsEmpty<T>(this ICollection<T> collection)
        {
            return collection.Count == 0;
        }

        /// <summary>
        /// Puts the texture on the material of every renderer under root.
        /// </summary>
        public static void SetTextureRecursive(this Transform root, Texture texture)
        {
            foreach (var renderer in root.GetComponentsInChildren<Renderer>(true))
            {
                renderer.material.mainTexture = texture;
            }
        }
    }
}
