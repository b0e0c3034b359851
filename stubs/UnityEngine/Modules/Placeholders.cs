// Stand-in for the project's art assets, which did not ship: Resources.Load of an art type gives a blank placeholder of that type.
using System;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class ArtPlaceholders
    {
        [ModuleInitializer]
        internal static void Install() => Resources.PlaceholderFactory = Make;

        /// <summary>A blank asset of the asked art type (named after its path), or null when the type is not art.</summary>
        private static Object Make(string path, Type type)
        {
            string name = System.IO.Path.GetFileName(path);
            if (type.IsAssignableFrom(typeof(Texture2D))) return Texture2D.Blank(name);
            if (type == typeof(Sprite))
            {
                Texture2D tex = Texture2D.Blank(name);
                Sprite s = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                s.name = name;
                return s;
            }
            if (type == typeof(Material)) return new Material((Shader)null) { name = name };
            if (type == typeof(Shader)) return Shader.Find(path);
            if (type == typeof(AudioClip)) return new AudioClip { name = name };
            if (type == typeof(AnimationClip)) return new AnimationClip { name = name };
            if (type == typeof(Mesh)) return new Mesh { name = name };
            return null;
        }
    }
}
