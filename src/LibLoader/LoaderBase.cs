/*
 * Sets the contract every loader follows: Load and Release, a loaded flag, and typed accessors. By
 * default these do nothing or return false or null, so a subclass overrides only what its source
 * can supply. The protected fields are per-type caches that subclasses fill on first access. asset
 * describes what to load and where, and bytes holds raw data a subclass has read.
 */
using UnityEngine;

namespace LibLoader
{
    public class LoaderBase
    {
        /// <summary>
        /// A false default means a loader that overrides nothing never reports itself as ready.
        /// </summary>
        public virtual bool loaded { get { return false; } }

        protected Region _region;
        protected GameScene _scene;
        protected LODTerrain _terrain;
        protected Texture2D _texture;
        protected GameObject _gameObject;
        protected AssetBundle _assetBundle;
        protected Mesh _mesh;
        protected GameObject _model;
        public Asset asset;
        public byte[] bytes;

        public virtual void Load() { }

        public virtual void Release() { }

        public virtual AssetBundle assetBundle { get { return null; } }

        public virtual GameObject gameObject { get { return null; } }

        public virtual GameScene scene { get { return null; } }

        public virtual Region region { get { return null; } }

        public virtual LODTerrain terrain { get { return null; } }

        public virtual Texture2D texture { get { return null; } }

        public virtual Mesh mesh { get { return null; } }

        public virtual GameObject model { get { return null; } }
    }
}
