// Stand-in for Unity's Texture, Texture2D and RenderTexture: pixels kept in memory (row 0 at the bottom),
// PNG/JPG decoding through StbImageSharp and encoding through StbImageWriteSharp.
using System.IO;

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }

    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1,
        Mirror = 2,
        MirrorOnce = 3
    }

    public class Texture : Object
    {
        protected int m_Width;
        protected int m_Height;
        protected Color[] m_Pixels;

        public FilterMode filterMode = FilterMode.Bilinear;
        public TextureWrapMode wrapMode = TextureWrapMode.Repeat;

        public virtual int width { get { return m_Width; } }
        public virtual int height { get { return m_Height; } }

        protected void Allocate(int w, int h)
        {
            m_Width = Mathf.Max(0, w);
            m_Height = Mathf.Max(0, h);
            m_Pixels = new Color[m_Width * m_Height];
        }

        internal void Fill(Color color)
        {
            for (int i = 0; i < m_Pixels.Length; ++i)
            {
                m_Pixels[i] = color;
            }
        }

        internal Color PixelAt(int x, int y)
        {
            return m_Pixels[y * m_Width + x];
        }
    }

    public class RenderTexture : Texture
    {
        private static RenderTexture s_Active;

        public int depth;

        public RenderTexture(int width, int height, int depth)
        {
            Allocate(width, height);
            this.depth = depth;
        }

        // The render texture that ReadPixels reads from; null means the screen.
        public static RenderTexture active
        {
            get { return s_Active; }
            set { s_Active = value; }
        }
    }

    public class Texture2D : Texture
    {
        private TextureFormat m_Format;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true, false)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            // mipChain and linear are ignored and every format keeps full RGBA colours; Unity
            // builds mip levels when mipChain is true and stores only the channels the format has.
            Allocate(width, height);
            m_Format = textureFormat;
        }

        public TextureFormat format { get { return m_Format; } }

        public Color GetPixel(int x, int y)
        {
            if (m_Width == 0 || m_Height == 0)
            {
                return Color.clear;
            }
            if (wrapMode == TextureWrapMode.Repeat)
            {
                x = ((x % m_Width) + m_Width) % m_Width;
                y = ((y % m_Height) + m_Height) % m_Height;
            }
            else
            {
                x = Mathf.Clamp(x, 0, m_Width - 1);
                y = Mathf.Clamp(y, 0, m_Height - 1);
            }
            return m_Pixels[y * m_Width + x];
        }

        public Color[] GetPixels()
        {
            return (Color[])m_Pixels.Clone();
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < m_Width && y < m_Height)
            {
                m_Pixels[y * m_Width + x] = color;
            }
        }

        public void SetPixels(Color[] colors)
        {
            if (colors.Length != m_Pixels.Length)
            {
                throw new System.ArgumentException("SetPixels: array size does not match the texture");
            }
            System.Array.Copy(colors, m_Pixels, colors.Length);
        }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > m_Width || y + blockHeight > m_Height)
            {
                throw new System.ArgumentException("SetPixels: block is outside the texture");
            }
            if (colors.Length < blockWidth * blockHeight)
            {
                throw new System.ArgumentException("SetPixels: array is smaller than the block");
            }
            for (int row = 0; row < blockHeight; ++row)
            {
                System.Array.Copy(colors, row * blockWidth, m_Pixels, (y + row) * m_Width + x, blockWidth);
            }
        }

        // Pixels live in memory already: nothing to upload.
        public void Apply()
        {
        }

        // Changes the size; the content becomes blank.
        public bool Resize(int width, int height)
        {
            Allocate(width, height);
            return true;
        }

        // Copies a block of RenderTexture.active (blank if none is active) to (destX, destY).
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture from = RenderTexture.active;
            int sx = (int)source.x;
            int sy = (int)source.y;
            int w = (int)source.width;
            int h = (int)source.height;
            for (int y = 0; y < h; ++y)
            {
                for (int x = 0; x < w; ++x)
                {
                    int fx = sx + x;
                    int fy = sy + y;
                    // With no active render texture the block comes out transparent here; Unity
                    // reads the screen instead.
                    Color c = Color.clear;
                    if (from != null && fx >= 0 && fy >= 0 && fx < from.width && fy < from.height)
                    {
                        c = from.PixelAt(fx, fy);
                    }
                    SetPixel(destX + x, destY + y, c);
                }
            }
        }

        // Decodes PNG or JPG bytes, resizing the texture to the image.
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                return false;
            }
            StbImageSharp.ImageResult image;
            try
            {
                image = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            }
            catch (System.Exception)
            {
                return false;
            }
            Allocate(image.Width, image.Height);
            // Always RGBA32 here; Unity loads PNG files as ARGB32 and JPG files as RGB24.
            m_Format = TextureFormat.RGBA32;
            byte[] bytes = image.Data;
            for (int y = 0; y < m_Height; ++y)
            {
                int fileRow = m_Height - 1 - y;
                for (int x = 0; x < m_Width; ++x)
                {
                    int i = (fileRow * m_Width + x) * 4;
                    m_Pixels[y * m_Width + x] = new Color(bytes[i] / 255f, bytes[i + 1] / 255f, bytes[i + 2] / 255f, bytes[i + 3] / 255f);
                }
            }
            return true;
        }

        public byte[] EncodeToPNG()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WritePng(ToBytes(), m_Width, m_Height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
                return stream.ToArray();
            }
        }

        public byte[] EncodeToJPG(int quality = 75)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WriteJpg(ToBytes(), m_Width, m_Height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream, quality);
                return stream.ToArray();
            }
        }

        // RGBA bytes, top row first as image files store them.
        private byte[] ToBytes()
        {
            byte[] bytes = new byte[m_Width * m_Height * 4];
            for (int y = 0; y < m_Height; ++y)
            {
                int fileRow = m_Height - 1 - y;
                for (int x = 0; x < m_Width; ++x)
                {
                    Color c = m_Pixels[y * m_Width + x];
                    int i = (fileRow * m_Width + x) * 4;
                    bytes[i] = ToByte(c.r);
                    bytes[i + 1] = ToByte(c.g);
                    bytes[i + 2] = ToByte(c.b);
                    bytes[i + 3] = ToByte(c.a);
                }
            }
            return bytes;
        }

        private static byte ToByte(float v)
        {
            return (byte)Mathf.Clamp(Mathf.RoundToInt(v * 255f), 0, 255);
        }
    }
}
