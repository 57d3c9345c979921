/*
 * Drives the 3D preview shown around the player's role while a skill button is held: a pooled
 * circle effect placed at the role plus a configured offset, and a sub-effect chosen by type.
 * Init3DSecene looks up two records by id in the preEffect config list and takes the circle from
 * the pool or loads it asynchronously. It then sizes, positions and tints the circle and creates
 * the sub-effect through SubEffectFactory. Drag updates, tint changes and role moves are forwarded
 * to both, and Over3DScene hides the circle and returns it to the pool. mShowState tracks the
 * phase and lets a late asynchronous load discard its result.
 */
using System;
using System.Text;
using UnityEngine;

namespace MRolePreEffect
{
    public class RoleBaseEffectContorl
    {
        /// <summary>
        /// Hide before a press or after Over3DScene, Show_First from Init3DSecene, and Show_Second
        /// once a drag update reaches the sub-effect.
        /// </summary>
        public enum RoleSkillEffectState
        {
            Hide,
            Show_First,
            Show_Second
        }

        public Color mRedColor = new Color(1.0f, 0.0f, 0.0f, 1.0f);
        /// <summary>
        /// Non-cancel tint, a blue shade; mRedColor is used inside the cancel region.
        /// </summary>
        public Color mWhite = new Color(0.22745f,0.57647f,0.75686276f, 1.0f);
        /// <summary>
        /// Overwritten with the record's mPreRadius each time the circle is set up.
        /// </summary>
        public float mBigCycleRadius = 9.0f;
        #region  Instance
        RoleBaseEffectContorl()
        {
        }
        static RoleBaseEffectContorl mInstance = null;

        public RoleSkillEffectState SHOWSTATE
        {
            get 
            {
                return mShowState;
            }
        }

        /// <summary>
        /// Lazily created single instance; the constructor is private, so all callers share this
        /// state.
        /// </summary>
        public static RoleBaseEffectContorl RoleInstance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = new RoleBaseEffectContorl();
                }
                return mInstance;
            }
        }
        #endregion

        RoleSkillEffectState mShowState;
        GameObject mobjBigCycleEffect;
        PreskilleffectDataVo mBigCycleEffectInfo;
        PreskilleffectDataVo mSubEffectInfo;
        BaseSubEffect mSubEffect;
        public int GetSubType()
        {
            if (mSubEffectInfo != null)
                return mSubEffectInfo.mPreSubType;
            // 0 when no sub-effect record has been loaded.
            return 0;
        }
        public void Init3DSecene(string fBigId,string fSubId,Vector3 fSubPos)
        {
            // Both ids are required; the state moves to Show_First even if a lookup below then
            // fails and nothing is loaded.
            if (!String.IsNullOrEmpty(fBigId) && !String.IsNullOrEmpty(fSubId))
            {
                mShowState = RoleSkillEffectState.Show_First;
                InitEffectResource(fBigId, fSubId, fSubPos);
            }
        }

        public void UpdateShow(Vector3 fOffsetVec3)
        {
            if (mSubEffect != null)
            {
                // Writes through the singleton, which is this same instance.
                RoleBaseEffectContorl.RoleInstance.mShowState = RoleSkillEffectState.Show_Second;
                mSubEffect.Update(fOffsetVec3);
            }
        }

        public void SetColor(bool isInCancel)
        {
            SetBigCycleColor(isInCancel);
            if (mSubEffect!=null)
            {
                mSubEffect.SetColor(isInCancel);
            }
        }

        /// <summary>
        /// Re-places the circle at the role's current position and the sub-effect at its last drag
        /// offset.
        /// </summary>
        public void SetPosByRoleMove()
        {
            SetBigCyclePos();
            if(mSubEffect!=null)
            {
                mSubEffect.SetPos(mSubEffect.mOldOffsetVec3);
            }
        }

        /// <summary>
        /// The circle goes back to the pool and the field is cleared, so a later
        /// SetBigCycleShow does nothing until a new circle is taken.
        /// </summary>
        public void Over3DScene()
        {
            mShowState = RoleSkillEffectState.Hide;
            SetBigCycleShow(false);
            if (mobjBigCycleEffect != null)
            {
                PoolManager.PushPrefab((int)UIEffectPrefabType.Pre_Big, mobjBigCycleEffect);
                mobjBigCycleEffect = null;
            }
            if (mSubEffect != null)
            {
                mSubEffect.LeaveSecene();
            }
        }
        
        public void ChangeScene()
        {
            Over3DScene();
        }

        public void MaskMainView()
        {
            // Does nothing when no preview is showing.
            if (mShowState != RoleSkillEffectState.Hide)
            {
                Over3DScene();
            }
        }

        public bool IsInSubRegion(Vector2 fPointVec2)
        {
            // Expects a sub-effect to exist; the test uses its last drag offset.
            return mSubEffect.IsInSubRegion(fPointVec2, mSubEffect.mOldOffsetVec3);
        }

        public Vector3 GetSubEffectPos()
        {
            if (mSubEffect != null)
            {
                return mSubEffect.GetPos(mSubEffect.mOldOffsetVec3);
            }
            return Vector3.zero;
        }
        public PreskilleffectDataVo GetPreEffectInfo(string strEffectId)
        {
            if (String.IsNullOrEmpty(strEffectId))
                return null;

            // Linear scan returning the first record whose mID matches. When the list loads but
            // has no match, both warnings are logged before null is returned.
            PreskilleffectDataList dataList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_preEffectMode) as PreskilleffectDataList;
            if (dataList != null)
            {
                PreskilleffectDataVo[] preVOs = dataList.list;
                if (preVOs != null)
                {
                    for (int i = 0; i < preVOs.Length; i++)
                    {
                        if (preVOs[i].mID == strEffectId)
                        {
                            return preVOs[i];
                        }
                    }
                }
                LogSystem.LogWarning("RoleBaseEffectContorl::GetPreEffectInfo cannot find! : id = ",strEffectId);
            }
            LogSystem.LogWarning("RoleBaseEffectContorl::PreSkill load xml Error !");
            return null;
        }

        void InitEffectResource(string fBigId, string fSubId, Vector3 fSubPos)
        {
            mBigCycleEffectInfo = GetPreEffectInfo(fBigId);
            mSubEffectInfo = GetPreEffectInfo(fSubId);
            // Nothing is loaded unless both the circle and sub-effect records resolve.
            if (mBigCycleEffectInfo != null && mSubEffectInfo != null)
            {
                LoadResource(fSubPos);
            }
        }

        void InitSetInfo(Vector3 fSubPos)
        {
            GameObjectUtils.SetActive(mobjBigCycleEffect, true);
            // Radius, scale and offsets all come from the circle record; the tint starts at the
            // non-cancel colour.
            mBigCycleRadius = mBigCycleEffectInfo.mPreRadius;
            SetBigCycleShow(true);
            SetBigCycleScale(mBigCycleEffectInfo.mPreScale);
            SetBigCyclePos();
            SetBigCycleColor(false);

            if (mSubEffectInfo != null)
            {
                // Types other than arrow and circular area yield null, leaving the preview with
                // only the circle.
                mSubEffect = SubEffectFactory.CreateSubEffect(mSubEffectInfo.mPreSubType);
                if (mSubEffect != null)
                {
                    mSubEffect.InitLoadResource(mSubEffectInfo,fSubPos);
                }
            }
        }

        void LoadResource(Vector3 fSubPos)
        {
            mobjBigCycleEffect = PoolManager.PopPrefab((int)UIEffectPrefabType.Pre_Big);
            if (mobjBigCycleEffect != null)
            {
                // Detached from its pool parent so the world positioning below is not affected by
                // a parent transform.
                mobjBigCycleEffect.transform.parent = null;
                InitSetInfo(fSubPos);
            }
            else
            {
                ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.UIEffectPath,mBigCycleEffectInfo.mResourcePath),false,delegate(VarStore args)
                {
                    GameObject resObj = args[0] as GameObject;
                    args.Collect();
                    if (resObj != null)
                    {
                        GameObject newObj = CacheObjects.Instantiate(resObj) as GameObject;
                        PoolManager.CreatePrefabPools((int)UIEffectPrefabType.Pre_Big, newObj, true);
                        // The load completes later; if the preview was ended meanwhile or a circle
                        // has since been taken, the new instance is deactivated and pushed into
                        // the pool instead of shown.
                        if (mShowState == RoleSkillEffectState.Hide || mobjBigCycleEffect != null)
                        {
                            if (newObj != null)
                            {
                                newObj.SetActive(false);
                                PoolManager.PushPrefab((int)UIEffectPrefabType.Pre_Big, newObj);
                            }
                        }
                        else
                        {
                            mobjBigCycleEffect = newObj;
                            InitSetInfo(fSubPos);
                        }
                    }
                    // Runs whether or not an object came back, releasing the loaded asset.
                    ResourceManager.UnloadAsset(args);
                });
            }
        }

        void SetBigCycleShow(bool fshow)
        {
            if (mobjBigCycleEffect)
            {
                mobjBigCycleEffect.SetActive(fshow);
            }
        }

        void SetBigCycleScale(float fScale)
        {
            if (mobjBigCycleEffect != null)
            {
                mobjBigCycleEffect.transform.localScale = fScale * Vector3.one;
            }
        }

        void SetBigCyclePos()
        {
            if (mobjBigCycleEffect != null && mBigCycleEffectInfo != null)
            {
                Vector3 vec3 = Vector3.zero;
                vec3.x = mBigCycleEffectInfo.mOffsetX;
                vec3.y = mBigCycleEffectInfo.mOffsetY;
                vec3.z = mBigCycleEffectInfo.mOffsetZ;
                // World position is role position plus the record offsets, e.g. role at (10,0,5)
                // with offset (0,0.1,0) gives (10,0.1,5).
                mobjBigCycleEffect.transform.position = ObjectManager.mRole.Position + vec3;
            }
        }

        void SetBigCycleColor(bool fIsRed)
        {
            if (mobjBigCycleEffect != null)
            {
                MeshRenderer renderer = mobjBigCycleEffect.GetComponentInChildren<MeshRenderer>();
                if (renderer != null)
                {
                    // Reading renderer.material gives this renderer its own material instance, so
                    // the tint does not touch other objects sharing the asset.
                    Material mat = renderer.material;
                    if (mat)
                    {
                        if (!fIsRed)
                        {
                            mat.SetColor("_TintColor", mWhite);
                        }
                        else
                        {
                            mat.SetColor("_TintColor", mRedColor);
                        }
                    }
                }
            }
        }
    }
}
