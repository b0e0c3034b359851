// Stand-in for the Spine runtime's texture atlas (outside code, a renderer): pages and regions kept as data; only the members the project calls.
using System.Collections.Generic;

namespace Spine
{
    public enum Format { Alpha, Intensity, LuminanceAlpha, RGB565, RGBA4444, RGB888, RGBA8888 }

    public enum TextureFilter { Nearest, Linear, MipMap, MipMapNearestNearest, MipMapLinearNearest, MipMapNearestLinear, MipMapLinearLinear }

    public enum TextureWrap { MirroredRepeat, ClampToEdge, Repeat }

    public class AtlasPage
    {
        public string name;
        public Format format;
        public TextureFilter minFilter, magFilter;
        public TextureWrap uWrap, vWrap;
        public object rendererObject;
        public int width, height;
    }

    public class AtlasRegion
    {
        public AtlasPage page;
        public string name;
        public int x, y, width, height;
        public float u, v, u2, v2;
        public bool rotate;

        public AtlasRegion Clone() => (AtlasRegion)MemberwiseClone();
    }

    /// <summary>Regions by name on their pages.</summary>
    public class Atlas
    {
        private readonly List<AtlasPage> pages;
        private readonly List<AtlasRegion> regions;

        public Atlas(List<AtlasPage> pages, List<AtlasRegion> regions)
        {
            this.pages = pages;
            this.regions = regions;
        }

        public List<AtlasRegion> GetRegions() => regions;

        public void AddRegion(AtlasRegion region) => regions.Add(region);

        /// <summary>The first region of that name, or null.</summary>
        public AtlasRegion FindRegion(string name)
        {
            foreach (AtlasRegion region in regions) if (region.name == name) return region;
            return null;
        }
    }

    /// <summary>Makes attachments from regions found in its atlases.</summary>
    public class AtlasAttachmentLoader
    {
        private readonly Atlas[] atlases;

        public AtlasAttachmentLoader(params Atlas[] atlases) { this.atlases = atlases; }

        /// <summary>A region attachment on the region named by path (or name); null when no atlas holds it.</summary>
        public RegionAttachment NewRegionAttachment(Skin skin, string name, string path)
        {
            AtlasRegion region = null;
            foreach (Atlas atlas in atlases)
            {
                region = atlas?.FindRegion(path ?? name);
                if (region != null) break;
            }
            if (region == null) return null;
            return new RegionAttachment(name) { Path = path, RendererObject = region, width = region.width, height = region.height };
        }

        public BoundingBoxAttachment NewBoundingBoxAttachment(Skin skin, string name) => new BoundingBoxAttachment(name);
    }
}
