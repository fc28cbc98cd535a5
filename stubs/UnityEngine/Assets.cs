// Stands in for Unity's engine (not the real engine): rendering, physics, animation and audio types as plain holders; attributes.
using System;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset() : this("") { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
    }

    public class ScriptableObject : Object { }
    public class Font : Object { }
    public class Shader : Object
    {
        /// <summary>
        /// This stub returns a new shader for any name, unlike Unity, which returns null when the
        /// shader is not found.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
        public static int PropertyToID(string name) { return name.GetHashCode(); }
    }

    public enum TextureWrapMode { Repeat, Clamp }

    public class Texture : Object
    {
        public int width, height;
        public TextureWrapMode wrapMode;
    }

    public class Texture2D : Texture
    {
        internal Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>
        /// This copies nothing in this stub, unlike Unity, which reads pixels from the active
        /// render target.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
    }

    public class Material : Object
    {
        public Shader shader;
        public Texture mainTexture;
        internal Material() { }
        public Material(Shader shader) { this.shader = shader; }
        /// <summary>
        /// This stub always returns white, unlike Unity, which returns the value set on the
        /// material.
        /// </summary>
        public Color GetColor(string name) { return Color.white; }
        public void SetColor(string name, Color value) { }
        public void SetFloat(string name, float value) { }
        public void SetTexture(string name, Texture value) { }
    }

    public class MaterialPropertyBlock
    {
        public void SetFloat(int nameID, float value) { }
        public void SetFloat(string name, float value) { }
        public void SetColor(int nameID, Color value) { }
    }

    public class Renderer : Behaviour
    {
        public Material material, sharedMaterial;
        public void SetPropertyBlock(MaterialPropertyBlock properties) { }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class Camera : Behaviour
    {
        public RenderTexture activeTexture;
        public void Render() { }
    }

    public class Collider2D : Behaviour { }
    public class BoxCollider2D : Collider2D { }
    public class Collision2D { }

    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public bool simulated = true;
        public void AddRelativeForce(Vector2 relativeForce, ForceMode2D mode = ForceMode2D.Force) { }
    }

    public class AnimationClip : Object
    {
        public float length;
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
        public bool Play() { return true; }
        public void Rewind() { }
    }

    public class Animator : Behaviour
    {
        public void Play(string stateName) { }
    }

    public class ParticleSystem : Component
    {
        public void Play() { }
        public void Stop() { }
    }

    public class AudioSource : Behaviour { }
    public class Gyroscope { }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }
}
