/*
 * Downloads an asset asynchronously through Unity's WWW, using a coroutine hosted on
 * GameScene.root. Load starts the download, and the asset's listener fires when it finishes. The
 * assetBundle and texture accessors return null until the download is done, then cache what WWW
 * produced. Release drops every cache and unloads the bundle.
 */
using UnityEngine;
using System.Collections;

namespace LibLoader
{
    public class WWWLoader : LoaderBase
    {
        private WWW source;

        public override void Release()
        {
            source = null;

            _region = null;
            _scene = null;
            _terrain = null;
            _texture = null;
            _gameObject = null;
            _mesh = null;

            // Unload(true) also destroys the objects already loaded from the bundle, so nothing
            // taken from it should be used after Release.
            if (_assetBundle != null)
            {
                _assetBundle.Unload(true);
                _assetBundle = null;
            }
        }

        public override void Load()
        {
            // 启动协成加载该AssetBundle
            GameScene.root.StartCoroutine(wwwLoad());
        }

        private IEnumerator wwwLoad()
        {
            source = new WWW(asset.assetPath);
            // Yielding the WWW suspends the coroutine until the download completes, so the
            // listener only runs once results are available.
            yield return source;
            if (asset.loadedListener != null)
                asset.loadedListener(asset);
        }

        /// <summary>
        /// StartCoroutine runs wwwLoad up to its first yield before returning, so source has been
        /// assigned by the time Load returns.
        /// </summary>
        public override bool loaded { get { return source.isDone; } }

        public override AssetBundle assetBundle
        {
            get
            {
                if (!loaded) return null;
                if (_assetBundle == null)
                    _assetBundle = source.assetBundle;
                return _assetBundle;
            }
        }

        public override Texture2D texture
        {
            get
            {
                if (!loaded) return null;
                if (_texture == null)
                    _texture = source.texture;
                return _texture;
            }
        }
    }
}
