/*
 * Loads an asset synchronously from its local file path. Load reports completion at once through
 * the asset's listener, and loaded is always true. Each typed property reads the whole file on
 * first access, parses it into its type and caches it in the matching base-class field, so later
 * reads skip the disk. bytes keeps whatever file read happened last.
 */
using UnityEngine;

namespace LibLoader
{
    public class AppDataLoader : LoaderBase
    {
        public override void Load()
        {
            if (asset.loadedListener != null)
                asset.loadedListener(asset);
        }

        public override bool loaded { get { return true; } }

        public override GameScene scene
        {
            get
            {
                // The file is read and parsed only when _scene is still empty, so the first caller
                // pays the file read and every later caller gets the same GameScene instance.
                if (_scene == null)
                {
                    bytes = QFileUtils.ReadBinary(asset.assetPath);
                    _scene = new GameScene(false);
                    _scene.Read(bytes);
                }
                return _scene;
            }
        }
        public override Region region
        {
            get
            {
                if (_region == null)
                {
                    bytes = QFileUtils.ReadBinary(asset.assetPath);
                    _region = new Region();
                    _region.Read(bytes);
                }
                return _region;
            }
        }
        public override LODTerrain terrain
        {
            get
            {
                if (_terrain == null)
                {
                    bytes = QFileUtils.ReadBinary(asset.assetPath);
                    LODTerrainData trData = new LODTerrainData();
                    trData.Read(bytes);
                    // The terrain GameObject is built from the parsed LODTerrainData, and only the
                    // resulting LODTerrain is cached; trData is not kept.
                    _terrain = LODTerrain.CreateTerrainGameObject(trData, true);
                }
                return _terrain;
            }
        }
        public override Texture2D texture
        {
            get
            {
                if (_texture == null)
                {
                    bytes = QFileUtils.ReadBinary(asset.assetPath);
                    // The 1x1 size is a placeholder: LoadImage resizes the texture to match the
                    // encoded image in bytes.
                    _texture = new Texture2D(1, 1);
                    _texture.LoadImage(bytes);
                }
                return _texture;
            }
        }
    }
}
