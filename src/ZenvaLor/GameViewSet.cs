/*
 * Keeps a map from integer view identifiers to game objects, and stamps each GameView or
 * GameViewObj with its identifier as it is stored, so key and object agree. Lookups, removal and
 * identifier swaps all go through this one map. Remove and Clear call each object's onRemoveObject
 * before dropping its entry. Find, the GameView and GameViewObj Add overloads, Remove, Change and
 * GetObjectByIdent catch exceptions, log them through LogSystem and return false or null instead
 * of throwing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SysUtils;
// 物体容器模块
namespace ZenvaLor
{
    public class GameViewSet
    {
        /// <summary>
        /// For entries stored by the Add overloads, the key equals the identifier set inside the
        /// object; Change keeps this pairing when it swaps two entries.
        /// </summary>
        private Dictionary<int, GameObj> mObjects;
        public GameViewSet()
        {
            this.mObjects = new Dictionary<int, GameObj>();
        }
        /**
		 * @description:查找物体信息
		 * @param: ident:物体标识符
		 * @returns: 没找到:false,找到:true
		 */
        public bool Find(int ident)
        {
            try
            {
                if (!this.mObjects.ContainsKey(ident))
                    return false;
            }
            catch (Exception e)
            {
                LogSystem.LogError(new object[]{"Error, exception ", e.ToString()});
                return false;
            }
            return true;
        }
        /**
		 * @desc:添加物体对象
		 * @param: ident:一个数字
		 * @param: obj:物体对象指针
		 * @returns: 成功:true,失败:false
		 */
        public bool Add(int ident, ref GameObj obj)
        {
            return false;
        }
        public bool Add(int ident, ref GameView obj)
        {
            try
            {
                // The identifier is set before the map is touched. If the key already exists, the
                // previous object is replaced without its onRemoveObject being called.
                obj.SetViewIdent(ident);

                // A duplicate key overwrites the entry instead of throwing, so a repeated
                // identifier still returns true.
                if (this.mObjects.ContainsKey(ident))
                    this.mObjects[ident] = obj;
                else
                    this.mObjects.Add(ident, obj);
            }
            catch(Exception e)
            {
                LogSystem.LogError(new object[]{"Error,GameObjectSet.Add Exception:", e.ToString()});
                return false;
            }

            return true;
        }
        public bool Add(SysUtils.ObjectID ident, ref GameSceneObj obj)
        {
            return false;
        }
        public bool Add(int ident, ref GameViewObj obj)
        {
            try
            {
                // Works like the GameView overload: the identifier is stamped first, then the
                // entry is inserted or overwritten.
                obj.SetViewIdent(ident);
                if (this.mObjects.ContainsKey(ident))
                    this.mObjects[ident] = obj;
                else
                    this.mObjects.Add(ident, obj);
            }
            catch(Exception e)
            {
                LogSystem.LogError(new object[]{"Error,GameObjectSet.Add Exception:", e.ToString()});
                return false;
            }

            return true;
        }
        /**
		 * @desc:删除对象
		 * @param: ident:物体标识符
		 * @returns: 没有找到,返回false,成功,返回true
		 */
        public bool Remove(int ident)
        {
            try
            {
                if (!this.mObjects.ContainsKey(ident))
                    return false;

                // Both the null check and onRemoveObject come before the entry is removed, so the
                // object is still reachable by its identifier during the callback.
                GameObj obj = this.mObjects[ident];
                if (obj != null)
                    obj.onRemoveObject();
                this.mObjects.Remove(ident);
            }
            catch (Exception e)
            {
                LogSystem.LogError(new object[]{"Error,GameObjectSet.Remove Exception:", e.ToString()});
            }

            return true;
        }

        /**
    	 * @desc:改变一个物体的标识符
    	 * @param: old_ident:被改变标识符
    	 * @param: new_ident:需要改变成的标识符
    	 * @returns: 成功:true,其他:false
    	 */
        public bool Change(int old_ident, int new_ident)
        {
            try
            {
                // 没有原来对象
                if (!this.mObjects.ContainsKey(old_ident))
                    return false;
                // 没有新标识对象
                if (!this.mObjects.ContainsKey(new_ident))
                    return false;

                // The identifiers stored inside the two objects are exchanged and the map entries
                // are swapped with them. If the pair is of mixed kinds, nothing changes and false is
                // returned.
                GameObj old_obj = this.mObjects[old_ident];
                GameObj new_obj = this.mObjects[new_ident];
                // Null entries make the swap fail before any identifier is changed.
                if (old_obj == null || new_obj == null)
                    return false;
                if (old_obj is GameViewObj && new_obj is GameViewObj)
                {
                    ((GameViewObj)(object)new_obj).SetViewIdent(old_ident);
                    ((GameViewObj)(object)old_obj).SetViewIdent(new_ident);
                }
                else if (old_obj is GameView && new_obj is GameView)
                {
                    ((GameView)(object)new_obj).SetViewIdent(old_ident);
                    ((GameView)(object)old_obj).SetViewIdent(new_ident);
                }
                else
                    return false;
                // Example: with view A under 3 and view B under 7, Change(3, 7) gives B identifier
                // 3 and A identifier 7, then maps 3 to B and 7 to A.
                this.mObjects[old_ident] = new_obj;
                this.mObjects[new_ident] = old_obj;
            }
            catch(Exception e)
            {
                LogSystem.LogError(new object[]{"Error, exception ", e.ToString()});
                return false;
            }

            return true;
        }
        /**
		 * @desc:清除列表
		 * @returns:无
		 */
        public void Clear()
        {
            // Every stored object gets its removal callback before the map is emptied.
            foreach (var obj in this.mObjects.Values)
                obj.onRemoveObject();
            this.mObjects.Clear();
        }
        
	    /**
	     * @desc:通过标识符获取物体对象
	     * @param: ident 标识
	     * @returns: 对象,没有对象返回null
	     */
        public GameObj GetObjectByIdent(int ident)
        {
            try
            {
                if (!this.mObjects.ContainsKey(ident))
                    return null;

                return mObjects[ident];
            }
            catch(Exception e)
            {
                LogSystem.LogError(new object[]{"Error,GameObjectSet.GetObjectByIdent Exception:", e.ToString()});
                return null;
            }
        }
        
        /**
		 * @description:通过标识符取得对象的唯一ID
		 * @param: ident 标识
		 * @returns: 对象
		 */
        public SysUtils.ObjectID GetObjectID(int ident)
        {
		    // An unknown identifier gives ObjectID.zero, not null.
		    GameObj obj = GetObjectByIdent(ident);
		    if (obj == null)
		        return SysUtils.ObjectID.zero;
		    return obj.GetObjId();
        }

        public int GetObjectCount()
        {
            return mObjects.Count;
        }

        public void GetObjectList(ref SysUtils.VarList result)
        {
            // With a null list, nothing is appended.
            if (result == null)
                return;
            // Only the keys are appended, in dictionary enumeration order, after whatever the list
            // already holds.
            foreach (int ident in mObjects.Keys)
            {
               result.AddInt(ident);
            }
        }
    }
}
