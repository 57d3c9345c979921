/*
 * Routes in-map server messages and the PK switch property for the pet secret scene.
 * ServerMsgCallBack reads a sub-header at argument index 2. Map info and boss state are forwarded
 * whole to static delegate lists, and a relive time opens the death countdown panel. BindPKSwitch
 * and UnBindPKSwitch attach and detach a role property watcher. On each change, the watcher wraps
 * the current player's value in CrossSecretData and broadcasts it through delegatePropObj. The
 * three delegates are static, so subscribers are shared across every instance.
 */
using ZenvaLor.Interface;
using SysUtils;

public class PetSecretSceneData {
    public PetSecretSceneData() { }
    public static UserDelegate delegatePropObj = new UserDelegate();

    public static UserDelegate delegateMapInfoObj = new UserDelegate();

    public static UserDelegate delegateBossInfoObj = new UserDelegate();

    /// <summary>
    /// 跨服地图内服务端的回调
    /// </summary>
    public static void ServerMsgCallBack(VarList args)
    {
        int indexPara = 2;
        // The post-increment leaves indexPara at 3, the first payload value, which
        // HandleDeadCountDown reads.
        PetSecretMsgDefine.InnerRoomS2C subHeader = (PetSecretMsgDefine.InnerRoomS2C)args.GetInt(indexPara++);
        switch (subHeader)
        {
            case PetSecretMsgDefine.InnerRoomS2C.R2C_CSSWAR_QUERY_MAP:
                {
                    // The whole list is forwarded unchanged, so subscribers read their own payload
                    // positions.
                    delegateMapInfoObj.ExecuteCalls(args);
                    break;
                }
            case PetSecretMsgDefine.InnerRoomS2C.R2C_CSSWAR_RELIVE_TIME:
                {
                    HandleDeadCountDown(args, indexPara);
                    break;
                }
            case PetSecretMsgDefine.InnerRoomS2C.R2C_CSSWAR_QUERY_BOSSSTATE:
                delegateBossInfoObj.ExecuteCalls(args);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 处理死亡
    /// </summary>
    private static void HandleDeadCountDown(VarList args, int index)
    {
        // Reads the relive time at the index passed in, which is the value right after the
        // sub-header.
        int deadTime = args.GetInt(index++);

        DeadCountDownPanel.Open(deadTime, false);
    }

    /// <summary>
    /// 绑定城主战PK开关
    /// </summary>
    public void BindPKSwitch()
    {
        BindPropManager.BindProp(ObjectManager.mRole, "HidePKSwitch", PKSwitchChangedCallBack, true);
    }

    private void PKSwitchChangedCallBack(IGameSceneObj sceneObj)
    {
        int pkSwitchState = 0;

        IGameSceneObj curPlayer = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
        if (curPlayer != null)
        {
            // The value comes from the client's current player rather than from the sceneObj
            // argument.
            curPlayer.QueryPropInt("HidePKSwitch", ref pkSwitchState);      //隐藏OtherPlayer的PK开关--可修改
            CrossSecretPropManager.CrossSecretData CrossSecretData = new CrossSecretPropManager.CrossSecretData();
            CrossSecretData.pkSwitchState = pkSwitchState;

            // Only pkSwitchState is set on the payload; its other fields keep their defaults.
            delegatePropObj.ExecuteCalls(CrossSecretData);
        }
    }

    /// <summary>
    /// 解绑PK开关
    /// </summary>
    public void UnBindPKSwitch()
    {
        BindPropManager.UnBindProp(ObjectManager.mRole, "HidePKSwitch", PKSwitchChangedCallBack);
    }
}
