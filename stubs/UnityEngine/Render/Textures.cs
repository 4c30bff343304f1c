// Stand-in for UnityEngine textures and sprites (Unity engine): sizes and state only, nothing is drawn.
namespace UnityEngine
{
    public enum TextureFormat { ARGB32 = 5, RGBA32 = 4 }

    public enum RenderTextureFormat { ARGB32 = 0 }

    public partial class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public partial class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Only the width and height are read from a PNG or JPEG header and no pixels are kept,
        /// where Unity decodes the whole image into the texture.
        /// </summary>
        public bool LoadImage(byte[] data, bool markNonReadable = false)
        {
            int w = 0, h = 0;
            if (data == null || data.Length < 24) return false;
            if (data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
            {
                w = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
                h = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            }
            else if (data[0] == 0xFF && data[1] == 0xD8)
            {
                for (int i = 2; i + 8 < data.Length; i += 2 + (data[i + 2] << 8 | data[i + 3]))
                {
                    if (data[i] != 0xFF) break;
                    byte m = data[i + 1];
                    if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
                    {
                        h = data[i + 5] << 8 | data[i + 6];
                        w = data[i + 7] << 8 | data[i + 8];
                        break;
                    }
                }
            }
            if (w <= 0 || h <= 0) return false;
            width = w;
            height = h;
            return true;
        }

        public void Apply() { }
    }

    public struct RenderTextureDescriptor
    {
        public int width, height;

        public RenderTextureDescriptor(int width, int height, RenderTextureFormat colorFormat, int depthBufferBits, int mipCount)
        {
            this.width = width;
            this.height = height;
        }
    }

    public partial class RenderTexture : Texture
    {
        public RenderTexture(RenderTextureDescriptor desc) { width = desc.width; height = desc.height; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { this.width = width; this.height = height; }
        public bool autoGenerateMips = true;
        public void Release() { }
    }

    public partial class Sprite : Object
    {
        /// <summary>
        /// The texture, rect and pivot are dropped, so the sprite keeps none of them, unlike
        /// Unity's.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite();
    }
}
