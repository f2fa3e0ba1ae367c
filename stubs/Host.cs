// Stand-in for the plug-in loader (BepInEx), Unity's maths types and the Futile sprite layer: only what
// the plug-in calls, so that it builds and runs outside the game. Not the real host.
using System;
using System.Collections.Generic;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public BepInPlugin(string GUID, string Name, string Version) { this.GUID = GUID; this.Name = Name; this.Version = Version; }
        public string GUID { get; }
        public string Name { get; }
        public string Version { get; }
    }

    public abstract class BaseUnityPlugin { }
}

namespace UnityEngine
{
    public record struct Vector2(float x, float y)
    {
        public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.x - b.x, a.y - b.y);
    }

    public record struct Color(float r, float g, float b, float a = 1)
    {
        public static Color red => new(1, 0, 0);

        public static Color HSVToRGB(float H, float S, float V)
        {
            float h = H * 6 % 6, f = h - (int)h;
            // The red channel over the six sectors of the hue circle; green and blue follow it shifted.
            float[] c = { V, V * (1 - S * f), V * (1 - S), V * (1 - S), V * (1 - S * (1 - f)), V };
            int i = (int)h;
            return new(c[i], c[(i + 4) % 6], c[(i + 2) % 6]);
        }
    }
}

public class FShader
{
    public static readonly FShader defaultShader = new();
}

public class FSprite
{
    public FShader shader;
    public UnityEngine.Color color;
}

public class FContainer
{
    public readonly List<FSprite> children = new();
    public void AddChild(FSprite node) => children.Add(node);
    public void RemoveChild(FSprite node) => children.Remove(node);
}
