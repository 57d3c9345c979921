/*
 * Plans routes across scenes. At Start the component registers itself and requests the
 * CrossSceneInfo XML. The load callback parses each scene's doors into mSceneDoors, then builds an
 * adjacency matrix over every scene named as a door's source or target. OnEnterScene, OnLeaveScene
 * and SetRolePos record state that FindCrossPath reads. FindCrossPath runs a Dijkstra search over
 * the matrix to get the chain of scenes, then gives each step the position of the door leading to
 * the next scene. Until the asset has loaded, the scene list is empty, so searches between
 * different scenes return false.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using TinyBinaryXml;

public class CrossMapControl : MonoBehaviour
{
    /// <summary>
    /// One door parsed from the XML: the scene it stands in, its ID and position, and the scene and
    /// position it leads to.
    /// </summary>
    public class DoorInfo
    {
        public string strDoorScene;
        public string strDoorID;
        public Vector3 vDoorPos;

        public string strDestScene;
        public Vector3 vDestPos;
    }

    /// <summary>
    /// Distance cutoff: a node is only picked as nearest while under this, and GetShortedScene
    /// rejects results at or above it, so the 20000 fill for missing edges reads as unreachable.
    /// </summary>
    private const int iMaxSize = 1000;
    private string mstrCurSceneID = null;
    /// <summary>
    /// Doors keyed by scene ID; only scenes with at least one door are stored.
    /// </summary>
    private Dictionary<string, List<DoorInfo>> mSceneDoors = new Dictionary<string, List<DoorInfo>>();
    /// <summary>
    /// A scene's position in this list is its row and column index in mSceneGraph.
    /// </summary>
    private List<string> mScenesName = new List<string>();
    /// <summary>
    /// 1 where some door leads from the row scene to the column scene, 20000 otherwise, including
    /// the diagonal unless a door leads back into its own scene.
    /// </summary>
    private int[,] mSceneGraph;
    private Vector3 mvRolePos = Vector3.zero;

    public void OnAssetLoaded( VarStore store )
    {
        TextAsset sceneDoorAsset = store[0] as TextAsset;
        if(sceneDoorAsset != null)
        {
            LoadSceneDoors(sceneDoorAsset.bytes);
            // Runs after parsing because it reads scene names from mSceneDoors.
            GenarateSceneGraph();
        }
        // The store is unloaded whether or not its first entry was a TextAsset.
        ResourceManager.UnloadAsset(store);
    }

    public void Start()
    {
        Instance.Set<CrossMapControl>(this, true);
        ResourceManager.LoadAsset(ResourceDefine.XMLPath + "CrossSceneInfo", OnAssetLoaded);
    }

    public class CrossPathInfo
    {
        public string strSceneID = string.Empty;
        public Vector3 vDestPos = Vector3.zero;
    }

    private int GetSceneIndex(List<string> list, string strSceneName )
    {
        for( int i = 0; i < list.Count; ++i )
        {
            if( strSceneName.Equals(list[i]) )
            {
                return i;
            }
        }

        return -1;
    }
    
    /// <summary>
    /// Two passes: the first gives every source and target scene an index so the matrix can be
    /// sized; the second marks one-hop edges.
    /// </summary>
    private void GenarateSceneGraph()
    {
        foreach(var list in mSceneDoors.Values)
        {
            for(int i = 0; i < list.Count; ++i)
            {
                if(!mScenesName.Contains(list[i].strDoorScene))
                {
                    mScenesName.Add(list[i].strDoorScene);
                }

                if(!mScenesName.Contains(list[i].strDestScene))
                {
                    mScenesName.Add(list[i].strDestScene);
                }
            }
        }

        mSceneGraph = new int[mScenesName.Count, mScenesName.Count];
        for(int i = 0; i < mScenesName.Count; ++i)
            for(int j = 0; j < mScenesName.Count; ++j)
                mSceneGraph[i,j] = 20000;

        foreach(var list in mSceneDoors.Values)
        {
            for(int i = 0; i < list.Count; ++i)
            {
                int srcxIndex = GetSceneIndex(mScenesName, list[i].strDoorScene);
                int dstxIndex = GetSceneIndex(mScenesName, list[i].strDestScene);
                if(srcxIndex >= 0 && dstxIndex >= 0)
                    mSceneGraph[srcxIndex, dstxIndex] = 1;
            }
        }
    }

    /// <summary>
    /// Adds the start scene and each intermediate scene, but not the destination; route A→B→C adds
    /// A and B. Returns false without adding anything when either scene is unknown or unreachable.
    /// </summary>
    private bool GetShortedScene( string strSrcScene, string strDstScene, ref List<CrossPathInfo> PathInfo)
    {
        int iStart = GetSceneIndex(mScenesName, strSrcScene);
        int iEnd = GetSceneIndex(mScenesName, strDstScene);
        if(iStart < 0 || iEnd < 0)
            return false;

        var path = new int[mScenesName.Count];
        var iSize = getShortedPath(mSceneGraph, mScenesName.Count, iStart, iEnd, ref path);
        // Unreachable targets come back either as 20000 or as -1 from path reconstruction.
        if(iSize >= iMaxSize || iSize < 0) return false;
        // The loop stops at the destination, so the zeroed tail of path after it is never read.
        for(int i = 0; i < path.Length; ++i)
        {
            string strSceneID = mScenesName[path[i]];
            if(strSceneID == strDstScene)
            {
                break;
            }
            CrossPathInfo pathInfo = new CrossPathInfo();
            pathInfo.strSceneID = strSceneID;
            PathInfo.Add(pathInfo);
        }

        return PathInfo.Count > 0;
    }

    /// <summary>
    /// O(n²) Dijkstra: writes the route's indices from start to end into path and returns the hop
    /// count. With edges 0→1→2, start 0 and end 2, distances begin [0,1,20000]. Picking node 1
    /// lowers node 2 to 2 with parent 1, so path becomes [0,1,2] and the result is 2.
    /// </summary>
    private static int getShortedPath(int[,] G, int iLength, int start, int end, ref int[] path)
    {
        bool[] visited = new bool[iLength];
        int k = 0, w;
        int[] distance = new int[iLength];
        int[] parent = new int[iLength];

        for (int i = 0; i < iLength; ++i)
        {
            visited[i] = false;
            distance[i] = G[start, i];
            // Nodes that are not one hop away get parent 0 as a placeholder until relaxation finds
            // a real parent.
            if (distance[i] > iMaxSize) parent[i] = 0;
            else parent[i] = start;
        }

        path[0] = end;
        distance[start] = 0;
        visited[start] = true;
        for (int i = 1; i < iLength; ++i)
        {
            w = iMaxSize;
            for (int j = 0; j < iLength; ++j)
            {
                if (!visited[j] && (distance[j] < w))
                {
                    k = j;
                    w = distance[j];
                }
            }
            visited[k] = true;
            for (int j = 0; j < iLength; ++j)
            {
                if (!visited[j] && (w + G[k, j] < distance[j]))
                {
                    distance[j] = w + G[k, j];
                    parent[j] = k;
                }
            }
        }

        if (end < 0) return -1;
        int lastdot = end;
        int count = 0;
        // Walks parent links back from end, storing them after path[0]. The length check ends the
        // walk when placeholder parents loop without reaching start.
        while (lastdot != start)
        {
            ++count;
            if (count >= path.Length) return -1;
            path[count] = parent[lastdot];
            lastdot = parent[lastdot];
        }
        // Reverses path[0..count] by swapping mirrored pairs; for count 3 it swaps 0 with 3, then
        // 1 with 2.
        for (int i = count; i > (count / 2); --i)
        {
            int tmp = path[count - i];
            path[count - i] = path[i];
            path[i] = tmp;
        }
        return distance[end];
    }

    
    /// <summary>
    /// Reads Scenes/Scene nodes with an ID and Door children carrying ID, Pos, TPos and TScene;
    /// scenes without an ID or doors are skipped.
    /// </summary>
    private void LoadSceneDoors(byte[] bytes)
    {
        TbXml xml = TbXml.Load(bytes);
        TbXmlNode docNode = xml.docNode;

        List<TbXmlNode> listScene = docNode.GetNodes("Scenes/Scene");
        if(listScene == null)
        {
            return;
        }
        
        for (int i = 0; i < listScene.Count; i++)
        {
            TbXmlNode sceneNode = listScene[i];
            string strID = sceneNode.GetStringValue("ID");
            if (String.IsNullOrEmpty(strID))
            {
                continue;
            }

            List<TbXmlNode> listDoor = sceneNode.GetNodes("Door");
            if (listDoor == null)
            {
                continue;
            }
            
            List<DoorInfo> listDoorInfo = new List<DoorInfo>();
            for (int j = 0; j < listDoor.Count; j++)
            {
                TbXmlNode doorNode = listDoor[j];
                DoorInfo info = new DoorInfo();
                info.strDoorScene = strID;
                info.strDoorID = doorNode.GetStringValue("ID");

                string strPos = doorNode.GetStringValue("Pos");
                string[] strPos2 = strPos.Split(',');
                // The "x,y,z" text is parsed with the invariant culture so the dot is the decimal
                // separator; any other part count leaves the vector at zero.
                if (strPos2.Length == 3)
                {
                    Vector3 vPos = Vector3.zero;
                    vPos.x = Convert.ToSingle(strPos2[0], CultureInfo.InvariantCulture);
                    vPos.y = Convert.ToSingle(strPos2[1], CultureInfo.InvariantCulture);
                    vPos.z = Convert.ToSingle(strPos2[2], CultureInfo.InvariantCulture);
                    info.vDoorPos = vPos;
                }

                string strTPos = doorNode.GetStringValue("TPos");
                string[] strTPos2 = strTPos.Split(',');
                if (strTPos2.Length == 3)
                {
                    Vector3 vPos = Vector3.zero;
                    vPos.x = Convert.ToSingle(strTPos2[0], CultureInfo.InvariantCulture);
                    vPos.y = Convert.ToSingle(strTPos2[1], CultureInfo.InvariantCulture);
                    vPos.z = Convert.ToSingle(strTPos2[2], CultureInfo.InvariantCulture);
                    info.vDestPos = vPos;
                }

                info.strDestScene = doorNode.GetStringValue("TScene");

                listDoorInfo.Add(info);
            }

            if (listDoorInfo.Count == 0)
            {
                continue;
            }

            // The first definition of a scene ID wins; later duplicates are dropped.
            if (!mSceneDoors.ContainsKey(strID))
            {
                mSceneDoors[strID] = listDoorInfo;
            }
        }
    }

    public void OnEnterScene(string strSceneID)
    {
        mstrCurSceneID = strSceneID;
    }
    
    public void OnLeaveScene()
    {
        // An empty scene ID makes FindCrossPath return false until the next OnEnterScene.
        mstrCurSceneID = string.Empty;
    }

    public void SetRolePos(Vector3 mRolePos)
    {
        mvRolePos = mRolePos;
    }

    /// <summary>
    /// On success the list holds the current scene at the role position, then the current scene at
    /// its door to the next scene, each intermediate scene at its outgoing door, and the
    /// destination at vDestPos; A→B→C yields four entries. On a false return the list is empty.
    /// </summary>
    public bool FindCrossPath(string strDestID, Vector3 vDestPos, out List<CrossPathInfo> PathVec3)
    {
        PathVec3 = new List<CrossPathInfo>();

        if(string.IsNullOrEmpty(mstrCurSceneID))
        {
            return false;
        }

        // An empty destination or the current scene needs no scene change: one entry with the
        // target position.
        if(string.IsNullOrEmpty(strDestID) || mstrCurSceneID == strDestID)
        {
            CrossPathInfo pathInfo = new CrossPathInfo();
            pathInfo.strSceneID = strDestID;
            pathInfo.vDestPos = vDestPos;
            PathVec3.Add(pathInfo);
            return true;
        }

        if (GetShortedScene(mstrCurSceneID, strDestID, ref PathVec3))
        {
            CrossPathInfo pathInfo = new CrossPathInfo();
            pathInfo.strSceneID = strDestID;
            pathInfo.vDestPos = vDestPos;
            PathVec3.Add(pathInfo);

            // Each entry but the last takes the position of the first door in its scene that leads
            // to the next entry's scene; if none matches, the position stays zero.
            for(int i = 0; i < PathVec3.Count; ++i)
            {
                if(i < PathVec3.Count - 1)
                {
                    CrossPathInfo CurPathInfo = PathVec3[i];
                    CrossPathInfo NextPathInfo = PathVec3[i + 1];
                    if (!mSceneDoors.ContainsKey(CurPathInfo.strSceneID))
                    {
                        continue;
                    }
                    var listDoors = mSceneDoors[CurPathInfo.strSceneID];
                    for(int j = 0; j < listDoors.Count; ++j)
                    {
                        if (listDoors[j].strDestScene == NextPathInfo.strSceneID)
                        {
                            CurPathInfo.vDestPos = listDoors[j].vDoorPos;
                            break;
                        }
                    }
                }
            }

            // Inserted only after door positions are resolved, so the loop above paired the
            // current scene with its real successor.
            CrossPathInfo InsertpathInfo = new CrossPathInfo();
            InsertpathInfo.strSceneID = mstrCurSceneID;
            InsertpathInfo.vDestPos = mvRolePos;
            PathVec3.Insert(0, InsertpathInfo);
            return true;
        }

        return false;
    }
}
