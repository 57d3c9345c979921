/*
 * Pools spawned effect GameObjects by asset URL so they can be replayed instead of reloaded. A
 * returned effect is first parked in a pending list, hidden under a shared pool transform. It
 * moves into the per-URL pool only when CheckTime runs, which also lowers a global effect weight
 * about once per second. GetEffectObj hands out the most recently pooled live instance after
 * rewinding its components, or falls back to an asynchronous load and instantiate when none is
 * left. Wrapper objects for both stages are recycled through PoolManager, and Init should run
 * before effects are collected so the pool parent exists.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class EffectLoader
{
    /// <summary>
    /// Pooled entry holding the effect instance, the time it entered the pool, and cached component
    /// arrays that ResetEffect uses to rewind it.
    /// </summary>
    public class EffectVo : IObject, IDisposable
    {
        public float fBornTime;
        public GameObject oEffect;

        NcDuplicator ncduplicator;
        NcSpriteAnimation[] ncspriteanimations;
        NcCurveAnimation[] nccurveanimations;
        NcDelayActive[] ncdelayactives;
        NcUvAnimation[] ncuvanimations;
        ParticleSystem[] particlesystems;
        Animation[] animations;

        /// <summary>
        /// Drops the component caches so a recycled wrapper queries them again on its next Init,
        /// then returns itself to PoolManager; oEffect and fBornTime are not changed here.
        /// </summary>
        public void Dispose()
        {
            ncduplicator = null;
            ncspriteanimations = null;
            nccurveanimations = null;
            ncdelayactives = null;
            ncuvanimations = null;
            particlesystems = null;
            animations = null;

            PoolManager.PushObject(PoolManager.PoolKey.Object_EffectLoader_EffectVo, this);
        }

        /// <summary>
        /// Fills each cache only while it is null, so calling it again on the same wrapper does no
        /// new lookups. The array lookups pass true so components on inactive children are
        /// included.
        /// </summary>
        public void Init()
        {
            if (ncduplicator == null)
            {
                ncduplicator = oEffect.GetComponentInChildren<NcDuplicator>();
            }

            if (ncspriteanimations == null)
            {
                ncspriteanimations = oEffect.GetComponentsInChildren<NcSpriteAnimation>(true);
            }

            if (nccurveanimations == null)
            {
                nccurveanimations = oEffect.GetComponentsInChildren<NcCurveAnimation>(true);
            }

            if (ncdelayactives == null)
            {
                ncdelayactives = oEffect.GetComponentsInChildren<NcDelayActive>(true);
            }

            if (ncuvanimations == null)
            {
                ncuvanimations = oEffect.GetComponentsInChildren<NcUvAnimation>(true);
            }

            if (particlesystems == null)
            {
                particlesystems = oEffect.GetComponentsInChildren<ParticleSystem>(true);
            }

            if (animations == null)
            {
                animations = oEffect.GetComponentsInChildren<Animation>(true);
            }
        }

        /// <summary>
        /// Requires Init to have run, since the loops read the cached arrays without checking the
        /// arrays for null. The object is activated first, so an effect with an NcDuplicator is
        /// still shown but is not rewound.
        /// </summary>
        public void ResetEffect()
        {
            oEffect.SetActive(true);
            if (ncduplicator != null)
            {
                LogSystem.Log(oEffect.name, " NcDuplicator cannot be replayed.");
                return;
            }

            for (int i = 0; i < ncspriteanimations.Length; i++)
            {
                if (ncspriteanimations[i] != null)
                {
                    ncspriteanimations[i].ResetAnimation();
                }
            }

            for (int i = 0; i < nccurveanimations.Length; i++)
            {
                if (nccurveanimations[i] != null)
                {
                    nccurveanimations[i].ResetAnimation();
                }
            }

            for (int i = 0; i < ncdelayactives.Length; i++)
            {
                if (ncdelayactives[i] != null)
                {
                    ncdelayactives[i].ResetAnimation();
                }
            }

            for (int i = 0; i < ncuvanimations.Length; i++)
            {
                if (ncuvanimations[i] != null)
                {
                    ncuvanimations[i].ResetAnimation();
                }
            }

            for (int i = 0; i < particlesystems.Length; i++)
            {
                ParticleSystem particlesystem = particlesystems[i];
                if (particlesystem != null)
                {
                    // Stop and Clear remove particles left from the previous play before time is
                    // rewound to 0 and playback starts again.
                    particlesystem.Stop();
                    particlesystem.Clear();
                    particlesystem.time = 0;
                    particlesystem.Play();
                }
            }

            for (int i = 0; i < animations.Length; i++)
            {
                Animation animation = animations[i];
                if (animation == null)
                {
                    continue;
                }
                // Rewinding every state to 0 makes Play restart the clips from the beginning
                // rather than resume them.
                foreach (AnimationState item in animation)
                {
                    item.time = 0;
                }
                animation.Play();
            }
        }

        /// <summary>
        /// Releases only the effect reference; the caches are released by Dispose.
        /// </summary>
        public void Reset()
        {
            oEffect = null;
        }

        ~EffectVo()
        {
            oEffect = null;
        }
    }

    /// <summary>
    /// Pending entry that pairs a returned effect with its URL until the next collection pass moves
    /// it into the pool.
    /// </summary>
    public class CollectVo : IObject, IDisposable
    {
        public string strFileName;
        public GameObject oEffect;

        public void Dispose()
        {
            PoolManager.PushObject(PoolManager.PoolKey.Object_EffectLoader_CollectVo, this);
        }

        public void Reset()
        {
            oEffect = null;
        }

        ~CollectVo()
        {
            oEffect = null;
        }
    }

    public delegate void LoadComplete(GameObject oEffect);

    /// <summary>
    /// Per-URL lists of idle effects. New entries are appended, GetEffectObj takes from the end,
    /// and the timeout sweep removes from the front.
    /// </summary>
    static DictionaryEx<String, List<EffectVo>> mEffectPool = new DictionaryEx<String, List<EffectVo>>();

    /// <summary>
    /// CheckTime lowers the effect weight each time fCurTime exceeds fTimeDelay seconds.
    /// </summary>
    static float fTimeDelay = 1f;
    static float fCurTime = 0f;

    /// <summary>
    /// Seconds a pooled effect may stay idle before the timeout sweep destroys it.
    /// </summary>
    static float fTimeOut = 10f;
    static Transform EffectPool = null;

    /// <summary>
    /// Effects returned since the last CheckTime, which GetEffectObj cannot hand out yet.
    /// </summary>
    static List<CollectVo> CollectList = new List<CollectVo>();

    /// <summary>
    /// Creates the pool parent once; later calls keep the existing one.
    /// </summary>
    public static void Init()
    {
        if (EffectPool == null)
        {
            GameObject oPool = new GameObject("EffectPool");
            EffectPool = oPool.transform;
        }
    }

    public static void GetEffectObj(String strEffectUrl, LoadComplete loadComplete)
    {
        if (loadComplete == null)
            return;

        List<EffectVo> list = null;
        bool bLoad = false;
        // Entries are taken from the end, newest first. A wrapper whose effect was destroyed
        // (Unity treats destroyed objects as null) is disposed and the next one is tried; the loop
        // stops after the first live effect.
        if (mEffectPool.TryGetValue(strEffectUrl, out list))
        {
            while (list.Count > 0)
            {
                EffectVo oVo = list[list.Count - 1];
                list.RemoveAt(list.Count - 1);

                if (oVo != null)
                {
                    if (oVo.oEffect != null)
                    {
                        EffectReset(oVo);
                        loadComplete(oVo.oEffect);
                        bLoad = true;
                    }
                    oVo.Dispose();
                    if (bLoad)
                        break;
                }
            }
        }

        if (bLoad)
            return;

        // With no reusable instance, the asset is loaded asynchronously and a fresh copy is
        // instantiated at the origin. If the loaded asset is not a GameObject, loadComplete is
        // never called.
        ResourceManager.LoadAsset(strEffectUrl, (args) =>
        {
            GameObject obj = args[0] as GameObject;
            if (obj != null)
            {
                GameObject oEffect = CacheObjects.Instantiate(obj, Vector3.zero, Quaternion.identity) as GameObject;
                if (loadComplete != null)
                {
                    loadComplete(oEffect);
                }
                oEffect = null;
                obj = null;
                // The source asset is unloaded once the instance exists, so every fallback is a
                // new load.
                ResourceManager.UnloadAsset(args);
            }

            args = null;
        });
    }

    /// <summary>
    /// Without ObjectManager.mRole the effect is destroyed instead of kept. Otherwise it is hidden
    /// and reparented under the pool object, or the scene root if Init has not run, and reaches
    /// mEffectPool only on the next CheckTime.
    /// </summary>
    public static void CollectObject(String strEffectUrl, GameObject oEffect)
    {
        if (oEffect == null)
            return;
        if (ObjectManager.mRole == null)
        {
            DestroyUtils.GameDestory(oEffect);
            return;
        }
        CollectVo oVo = PoolManager.PopObject<CollectVo>(PoolManager.PoolKey.Object_EffectLoader_CollectVo);
        oVo.strFileName = strEffectUrl;
        oVo.oEffect = oEffect;

        CollectList.Add(oVo);
        oEffect.transform.parent = EffectPool;
        oEffect.SetActive(false);

    }

    /// <summary>
    /// Checks both the pending list and every pooled list, walking the dictionary through its mList
    /// key list; effects are compared by reference.
    /// </summary>
    public static bool bInEffectList(GameObject obj)
    {
        for (int i = 0; i < CollectList.Count; i++)
        {
            CollectVo oVo = CollectList[i];
            if (oVo != null && oVo.oEffect == obj)
                return true;
        }

        for (int i = 0; i < mEffectPool.mList.Count; i++)
        {
            List<EffectVo> list = mEffectPool[mEffectPool.mList[i]];
            if (list == null)
                continue;

            for (int j = 0; j < list.Count; j++)
            {
                EffectVo oVo = list[j];
                if (oVo != null && oVo.oEffect == obj)
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Walks from the end so RemoveAt does not shift items not yet visited. A pending entry whose
    /// effect was destroyed is only recycled. Each kept effect is stamped with the current time,
    /// has its components cached, and is appended to the list for its URL, which is created on
    /// first use.
    /// </summary>
    static void CollectObject()
    {
        if (CollectList.Count == 0)
            return;
        for (int i = CollectList.Count - 1; i >= 0; i--)
        {
            CollectVo oCollect = CollectList[i];
            CollectList.RemoveAt(i);
            if (oCollect != null)
            {
                if (oCollect.oEffect != null)
                {
                    List<EffectVo> list = null;
                    if (!mEffectPool.TryGetValue(oCollect.strFileName, out list))
                    {
                        list = new List<EffectVo>();
                        mEffectPool.Add(oCollect.strFileName, list);
                    }

                    EffectVo oEffect = PoolManager.PopObject<EffectVo>(PoolManager.PoolKey.Object_EffectLoader_EffectVo);
                    oEffect.fBornTime = Time.time;
                    oEffect.oEffect = oCollect.oEffect;
                    oEffect.Init();
                    list.Add(oEffect);

                    // The effect was hidden when collected but may have been reactivated while it
                    // was pending.
                    if (oEffect.oEffect.activeSelf)
                        oEffect.oEffect.SetActive(false);
                }
                oCollect.Dispose();
            }
        }
    }

    /// <summary>
    /// Destroys every pooled effect and resets the effect weight to 0. Entries still in CollectList
    /// are left alone and get pooled on the next CheckTime.
    /// </summary>
    public static void Clear()
    {
        foreach (List<EffectVo> list in mEffectPool.Values)
        {
            while (list.Count > 0)
            {
                EffectVo oVo = list[list.Count - 1];
                list.RemoveAt(list.Count - 1);
                if (oVo != null)
                {
                    CacheObjects.DestoryObject(oVo.oEffect);
                    oVo.Dispose();
                }
            }
        }
        mEffectPool.Clear();
        EffectControl.miEffectWeight = 0;
    }

    /// <summary>
    /// Example: at 60 frames per second fCurTime passes 1 after about 61 frames and restarts at 0,
    /// dropping the excess. A weight of 12 goes to 7, then to 2, and stays at 2 because it is no
    /// longer above 5.
    /// </summary>
    public static void CheckTime()
    {
        fCurTime += Time.deltaTime;
        if (fCurTime > fTimeDelay)
        {
            fCurTime = 0;

            if (EffectControl.miEffectWeight > 5)
                EffectControl.miEffectWeight -= 5;
        }

        CollectObject();
    }

    /// <summary>
    /// Relies on each list being ordered oldest first: it removes expired entries from the front
    /// and stops at the first young one. Example: an entry born at 3.0 is destroyed at time 13.5,
    /// since 10.5 exceeds fTimeOut. j is stepped back after RemoveAt so the shifted item is not
    /// skipped.
    /// </summary>
    static void ClearTimeOutEffect()
    {
        for (int i = 0; i < mEffectPool.mList.Count; i++)
        {
            String name = mEffectPool.mList[i];
            if (String.IsNullOrEmpty(name))
                continue;

            List<EffectVo> list = mEffectPool[name];
            if (list == null)
                continue;

            for (int j = 0; j < list.Count; j++)
            {
                EffectVo oVo = list[j];
                if (oVo == null)
                    continue;

                if (Time.time - oVo.fBornTime > fTimeOut)
                {
                    DestroyUtils.GameDestory(oVo.oEffect);
                    list.RemoveAt(j);
                    oVo.Dispose();
                    j--;
                }
                else
                    break;
            }
        }
    }

    /// <summary>
    /// Detaches the instance from the pool parent before rewinding it, so the caller receives an
    /// object at the scene root.
    /// </summary>
    public static void EffectReset(EffectVo oEffect)
    {
        if (oEffect == null)
            return;

        if (oEffect.oEffect != null && oEffect.oEffect.transform.parent != null)
            oEffect.oEffect.transform.parent = null;

        oEffect.ResetEffect();
    }
}
