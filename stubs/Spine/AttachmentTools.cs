// Stand-in for spine-unity's AttachmentTools extensions (remapped attachments, repacked skins); null-safe, no texture work.
using UnityEngine;

namespace Spine.Unity.Modules.AttachmentTools
{
    public static class AttachmentCloneExtensions
    {
        public static Attachment GetRemappedClone(this Attachment o, Sprite sprite, Material sourceMaterial,
            bool premultiplyAlpha = true, bool cloneMeshAsLinked = true, bool useOriginalRegionSize = false)
        {
            // Unlike spine-unity, which remaps the clone onto the sprite's region, this stub
            // ignores sprite and material.
            return o != null ? new Attachment(o.Name) : null;
        }
    }

    public static class AtlasUtilities
    {
        public static Skin GetRepackedSkin(this Skin o, string newName, Material materialPropertySource,
            out Material outputMaterial, out Texture2D outputTexture, int maxAtlasSize = 1024, int padding = 2)
        {
            // a new material and atlas texture each call, as the runtime's repack makes
            outputMaterial = materialPropertySource != null ? new Material(materialPropertySource.shader) : null;
            outputTexture = new Texture2D(maxAtlasSize, maxAtlasSize);
            if (o == null) return null;
            var skin = new Skin(newName);
            skin.Append(o);
            return skin;
        }
    }
}
