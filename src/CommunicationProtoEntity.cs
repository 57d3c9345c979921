/*
 * Message classes for trade, mail, guild notices, resource exchange, ladder, chat channels,
 * stalls, master and apprentice requests, camera demos and the blacklist. Each class derives from
 * Protobuf and carries only public fields, which its constructors copy from their arguments.
 * Nothing here validates or sends them. Most classes also declare a parameterless constructor so
 * an empty instance can be filled later. The director-demo and stall messages only have an
 * argument constructor.
 */
using UnityEngine;
using System.Collections.Generic;
/////////////////////
///交易 gc_make_trade //创建交易		gc
///交易 gc_add_goods //交易添加道具	gc
///交易 gc_select_goods //交易选择道具	gc
///交易 gc_add_gold //交易添加金币	gc
///交易 gc_unlock //交易解锁	gc
///交易 gc_lock //交易锁定	gc
///交易 gc_confirm //交易确认	gc
///交易 gc_sign_off //交易取消	gc

///交易 sc_make_trade //申请交易	cs
///交易 sc_cancel_trade //交易取消	cs
///交易 sc_start_trade //交易开始	cs
///交易 sc_add_goods //交易添加道具	cs
///交易 sc_select_goods //交易选择道具	cs
///交易 sc_add_gold //交易添加金币	cs
///交易 sc_lock //交易锁定	cs
///交易 sc_confirm //交易确认	cs
///交易 sc_result //交易结果	cs
/////////////////////
///邮件 sc_take_email_atta //提取邮件附件
///邮件 sc_delete_email //删除邮件
///邮件 sc_read_email //阅读邮件

///邮件 gc_take_email_atta //提取邮件附件
///邮件 gc_delete_email //删除邮件
///邮件 gc_read_email //阅读邮件
/////////////////////
public class CT_MAKE_TRADE : Protobuf
{
	/// <summary>
	/// Two names for a trade request: the other player's name and the requester's own, in
	/// constructor order.
	/// </summary>
	public string mInvestigatorName;
	public string mstrSelfName;

	public CT_MAKE_TRADE() { }
	public CT_MAKE_TRADE( string fInvestigatorName, string fSelfName)
	{
		mInvestigatorName = fInvestigatorName;
		mstrSelfName = fSelfName;
	}
}
public class CT_ADD_GOODS : Protobuf
{
	/// <summary>
	/// Identifies the offered item by ProtoIndex and GUID, with a count.
	/// </summary>
	public ProtoIndex mProtoIndex;
	public string mItemGuid;
    public int mCount;
	public CT_ADD_GOODS() { }
	public CT_ADD_GOODS(ProtoIndex fProtoIndex, string fItemGuid, int fCount)
	{
		mProtoIndex = fProtoIndex;
		mItemGuid = fItemGuid;
        mCount = fCount;
	}
}
public class CT_SELECT_GOODS : Protobuf
{
	/// <summary>
	/// One flag for each side saying whether it has money in the trade.
	/// </summary>
	public bool mIsSelfMoneyExist;
	public bool mIsTargetMoneyExist;

	public CT_SELECT_GOODS() { }
	public CT_SELECT_GOODS( bool fIsSelfMoneyExist, bool fIsTargetMoneyExist)
	{
		mIsSelfMoneyExist = fIsSelfMoneyExist;
		mIsTargetMoneyExist = fIsTargetMoneyExist;
	}
}
/// <summary>
/// Gold amounts in this message and the money messages after it are 64-bit.
/// </summary>
public class CT_ADD_GOLD : Protobuf
{
    public long mGold;

	public CT_ADD_GOLD() { }
	public CT_ADD_GOLD(long fnGold)
	{
        mGold = fnGold;
	}
}
public class CT_DEL_MONEY : Protobuf
{
    public long mGold;

    public CT_DEL_MONEY() { }
    public CT_DEL_MONEY(long fnGold)
    {
        mGold = fnGold;
    }
}
public class CT_GET_MONEY : Protobuf
{
    public long mGold;

    public CT_GET_MONEY() { }
    public CT_GET_MONEY(long fnGold)
    {
        mGold = fnGold;
    }
}
public class CT_UNLOCK : Protobuf
{
    /// <summary>
    /// A single flag carried on unlock; TTT_UNLOCK has the same field.
    /// </summary>
    public bool mGuardState;
	public CT_UNLOCK() {}
    public CT_UNLOCK(bool fGuardState)
    {
        mGuardState = fGuardState;
    }
}
/// <summary>
/// Lock, confirm and sign-off carry no fields, so the message type alone is the request.
/// </summary>
public class CT_LOCK : Protobuf
{
	public CT_LOCK() { }
}
public class CT_CONFIRM : Protobuf
{
	public CT_CONFIRM() { }
}
public class CT_SIGN_OFF : Protobuf
{
	public CT_SIGN_OFF() { }
}

/// <summary>
/// The TTT_ classes carry trade data in the same shapes as the CT_ ones, with extras such as the
/// item name in TTT_ADD_GOODS and the result flags in TTT_RESULT.
/// </summary>
public class TTT_MAKE_TRADE : Protobuf
{
	public string mstrName;
	public TTT_MAKE_TRADE() { }
	public TTT_MAKE_TRADE( string fName )
		: this()
	{
		mstrName = fName;
	}

}
public class TTT_CANCEL_TRADE : Protobuf
{
	public TTT_CANCEL_TRADE() { }
}
public class TTT_START_TRADE : Protobuf
{
	public TTT_START_TRADE() { }
}
public class TTT_ADD_GOODS : Protobuf
{
	public string mItemOrigName;
    public int miItemCount;
	public ProtoIndex mProtoIndex;
    public string mItemGuid;
	public TTT_ADD_GOODS() { }
    public TTT_ADD_GOODS(string fName, int fCount, ProtoIndex fProtoIndex, string fItemGuid)
	{
        mItemOrigName = fName;
        miItemCount = fCount;
		mProtoIndex = fProtoIndex;
        mItemGuid = fItemGuid;
	}
}
//
public class TTT_SELECT_GOODS : Protobuf
{
	public bool mIsTargetMoneyExist;

	public TTT_SELECT_GOODS() { }
	public TTT_SELECT_GOODS( bool fMoneyExist ){
		mIsTargetMoneyExist = fMoneyExist;
	}
}
public class TTT_ADD_GOLD : Protobuf
{
    public long mGold;

	public TTT_ADD_GOLD() { }
	public TTT_ADD_GOLD(long fnGold)
	{
        mGold = fnGold;
	}
}
public class TTT_UNLOCK : Protobuf
{
    public bool mGuardState;
	public TTT_UNLOCK(){}
    public TTT_UNLOCK(bool fGuardState)
    {
        mGuardState = fGuardState;
    }
}
public class TTT_LOCK : Protobuf
{
	public TTT_LOCK() { }

}
public class TTT_CONFIRM : Protobuf
{
	public TTT_CONFIRM() { }
}
public class TTT_RESULT : Protobuf
{
	public bool mInGiveBadItem;
	public bool mInGetBadItem;
	public bool mInBagFull;
	public TTT_RESULT() { }
	/// <summary>
	/// Argument order differs from field order: the first argument fills mInBagFull, the second
	/// mInGiveBadItem and the third mInGetBadItem.
	/// </summary>
	public TTT_RESULT( bool fselfBagFull, bool fInGiveBadItem, bool fInGetBadItem )
	{
		mInGetBadItem = fInGetBadItem;
		mInGiveBadItem = fInGiveBadItem;
		mInBagFull = fselfBagFull;
	}
}



/// <summary>
/// Carries two mail serials: the current one and the one to delete.
/// </summary>
public class CT_DELETE_EMAIL : Protobuf
{
	public string mSerial;
	public string mSerialToDelete;

	public CT_DELETE_EMAIL() { }
	public CT_DELETE_EMAIL(string fstrSerial, string fstrSerialToDelete)
	{
		mSerial = fstrSerial; 
		mSerialToDelete = fstrSerialToDelete;

	}
}

public class CT_GET_DELETE_NUM : Protobuf
{
	public CT_GET_DELETE_NUM() { }
}
public class CT_GET_EMAIL_ATTACHMENT : Protobuf
{
	public string mSerial;
	public CT_GET_EMAIL_ATTACHMENT() { }
    public CT_GET_EMAIL_ATTACHMENT(string fstrSerial)
	{
		mSerial = fstrSerial;
	}
}
public class CT_GET_NUM_DELETE : Protobuf
{
	public string mSerial;
	public CT_GET_NUM_DELETE() { }
	public CT_GET_NUM_DELETE( string fstrSerial)
	{
		mSerial = fstrSerial;
	}
}
public class CT_READ_EMAIL : Protobuf
{
	public string mSerial;
	public CT_READ_EMAIL() { }
    public CT_READ_EMAIL(string fstrSerial)
	{
		mSerial = fstrSerial;
    }
}

//////////////////
public class CT_SEND_EMAIL : Protobuf
{
    /// <summary>
    /// Mail to send: sender, receiver, title, body, two item counts, two 64-bit gold amounts and
    /// the item indexes. All are copied as given, and the array is stored by reference.
    /// </summary>
    public string mSender;
    public string mReceiver;
    public string mTitle;
    public string mContent;
    public int mItemCount;
    public int mItemNumber;
    public long mRealGold;
    public long mRealGoldBand;
    //新增逻辑
    public ProtoIndex[] mDestIndex;
	public CT_SEND_EMAIL() { }
    public CT_SEND_EMAIL(string fstrSender, string fstrReceiver, string fstrTitle, string fstrContent, int fiItemCount, int fItemNumber, long fRealGold, long fRealGoldBand,ProtoIndex[] fdestIndex)
	{
        mSender = fstrSender;
        mReceiver = fstrReceiver;
        mTitle = fstrTitle;
        mContent = fstrContent;
        mItemCount =fiItemCount;
        mItemNumber = fItemNumber;
        mRealGold = fRealGold;
        mRealGoldBand = fRealGoldBand;
		mDestIndex = fdestIndex;
	}
}
public class CT_GET_TEMP_EMAIL_INFO : Protobuf
{
    public CT_GET_TEMP_EMAIL_INFO() { }
}
public class CT_GET_TEMP_EMAIL : Protobuf
{
    /// <summary>
    /// The constructor does not set _mOldPosArr, so callers assign it after construction.
    /// </summary>
    public string _mstrSerial;
    public int _fTrueType;
    public int _fEmailType;
	public List<int> _mOldPosArr;//潜规则、_mOldPosArr必须在包类型的后面写值
    public CT_GET_TEMP_EMAIL() { }
    public CT_GET_TEMP_EMAIL(string _fstrSerial, int _fTrueType, int _fEmailType)
	{
		_mstrSerial = _fstrSerial;
		this._fTrueType = _fTrueType;
        this._fEmailType = _fEmailType;
	}
}
public class CT_DEL_TEMP_EMAIL : Protobuf
{
    public string mstrSerial;
    public int mdelindex;
    public CT_DEL_TEMP_EMAIL():base(){}
    public CT_DEL_TEMP_EMAIL(string fstrSer,int fdelindex):this()
    {
        mstrSerial = fstrSer;
        mdelindex = fdelindex;
    }
}
#region 公会
public class CT_SET_ANNOUNCEMENT : Protobuf
{
	public string mAnnouncement;
	public CT_SET_ANNOUNCEMENT():base(){}
	public CT_SET_ANNOUNCEMENT( string fAnnouncement ):
	this()
	{
		mAnnouncement = fAnnouncement;
	}
}
#endregion
/// <summary>
/// No constructor is declared, so only the implicit parameterless one exists and mTarget is set
/// directly.
/// </summary>
public class CT_LOCK_OBJECT : Protobuf
{
    public long mTarget;
}
public class CT_RESOURCE_INFO : Protobuf
{
	public CT_RESOURCE_INFO() { }
}
public class CT_RESOURCE_INST : Protobuf
{
	public string mstrName; //邮件发送对象
    public long mnSilverPower;
	public CT_RESOURCE_INST() { }
    public CT_RESOURCE_INST(string name, long fSilverPower)
    {
		mstrName = name; //邮件发送对象
        mnSilverPower = fSilverPower;
    }
}
/// <summary>
/// A percent and a physical flag. CT_RESOURCE_POWER adds a nation flag, and CT_RESOURCE_EXCHANGE
/// has the same two flags with a 64-bit money amount in place of the percent.
/// </summary>
public class CT_RESOURCE_SLEVER : Protobuf
{
	public float mPercent;
	public bool mIsPhysical;

	public CT_RESOURCE_SLEVER() { }
	public CT_RESOURCE_SLEVER(float fPercent, bool fIsPhysical)
	{
		mPercent = fPercent;
		mIsPhysical = fIsPhysical;
	}
}
public class CT_RESOURCE_POWER : Protobuf
{
	public float mPercent;
	public bool mIsPhysical;
    public bool mIsNation;

    public CT_RESOURCE_POWER() { }
	public CT_RESOURCE_POWER(float fPercent, bool fIsPhysical , bool fIsNation)
	{
		mPercent = fPercent;
		mIsPhysical = fIsPhysical;
		mIsNation = fIsNation;
	}
}
public class CT_RESOURCE_EXCHANGE : Protobuf
{
	public long mMoney;
	public bool mIsPhysical;
    public bool mIsNation;
	public CT_RESOURCE_EXCHANGE() { }
    public CT_RESOURCE_EXCHANGE(long fnMoney, bool fIsPhysical , bool fIsNation)
	{
		mMoney = fnMoney;
		mIsPhysical = fIsPhysical;
        mIsNation = fIsNation;
	}
}


public class CT_LADDER_REQUEST : Protobuf
{
	public CT_LADDER_REQUEST() { }
}
public class CT_LADDER_QUICK : Protobuf
{
	public CT_LADDER_QUICK() { }
	/// <summary>
	/// Quick ladder request carrying an introduced flag and a word string.
	/// </summary>
	public CT_LADDER_QUICK(bool bIntroduced, string fWord)
	{
		mIntroduce = bIntroduced;
		mstrWord = fWord;
	}
	public bool mIntroduce;
	public string mstrWord;
}
public class CT_LADDER_FRIEND : Protobuf
{
	public CT_LADDER_FRIEND() { }
	public CT_LADDER_FRIEND(string fRoleName)
	{
		mstrRoleName = fRoleName;
	}
	public string mstrRoleName;
}
public class CT_LADDER_RVCOUNT : Protobuf
{
	public CT_LADDER_RVCOUNT() { }
}
public class CT_LADDERGUILD_REQUEST : Protobuf
{
	public CT_LADDERGUILD_REQUEST() { }
}

public class CT_GVGCHAT_REQUEST : Protobuf
{
	public CT_GVGCHAT_REQUEST() { }
	public CT_GVGCHAT_REQUEST(string word)
	{
		mstrWord = word;
	}
	public string mstrWord;
}


#region 自动恢复
public class CT_ENTER_TAKEON_STATUS : Protobuf
{
	public CT_ENTER_TAKEON_STATUS() { }
}
public class CT_EXIT_TAKEON_STATUS : Protobuf
{
	public CT_EXIT_TAKEON_STATUS() { }
}
#endregion

public class TTT_MASTER_TRADE : Protobuf
{
	public string mstrName; // 请求收徒的玩家昵称
	public TTT_MASTER_TRADE() { }
	public TTT_MASTER_TRADE(string fName) : this()
	{
		mstrName = fName;
	}

}
public class TTT_FOSTER_TRADE : Protobuf
{
	public string mstrName; // 请求收父的玩家昵称
	public TTT_FOSTER_TRADE() { }
	public TTT_FOSTER_TRADE(string fName) : this()
	{
		mstrName = fName;
	}
}
/// <summary>
/// agree starts false and is set after construction, since there is no argument constructor;
/// CT_PTM_START_TRADE has the same shape.
/// </summary>
public class TTT_PTM_START_TRADE : Protobuf
{
	public bool agree=false;
	public TTT_PTM_START_TRADE() { }
}

/// <summary>
/// 交易取消
/// </summary>
public class TTT_PTD_CANCEL_TRADE : Protobuf
{
	public TTT_PTD_CANCEL_TRADE() { }
}
//单主
public class CT_PTM_START_TRADE : Protobuf
{
	public bool agree=false;
	public CT_PTM_START_TRADE() { }
}


#region 导播摄像机

/// <summary>
/// Only an argument constructor exists, so a guid must be given; CT_DIRECTOR_END_DEMO has the same
/// shape.
/// </summary>
public class CT_DIRECTOR_BEGIN_DEMO : Protobuf
{
	public CT_DIRECTOR_BEGIN_DEMO(string guid_)
	{
		guid = guid_;
	}

	public string guid;
}
public class CT_DIRECTOR_END_DEMO : Protobuf
{
	public CT_DIRECTOR_END_DEMO(string guid_)
	{
		guid = guid_;
	}
	public string guid;
}
#endregion
#region 摆摊
/// <summary>
/// Also built only with arguments: the operation type and a name string.
/// </summary>
public class CT_OPER_STALL : Protobuf
{
    public int opertype;//0摆摊，1关闭摊位
	public string name;
	public CT_OPER_STALL(int operType, string param)
	{
		this.opertype = operType;
		this.name = param;
	}
}
#endregion
#region 青龙会

public class CT_QING_LONG_SCORelationShip: Protobuf
{
	public CT_QING_LONG_SCORelationShip(){}
}

/// <summary>
/// The join request carries a name, and TTT_CONFIRM_JOIN carries a GUID.
/// </summary>
public class TTT_JOIN : Protobuf
{
	public string mstrName; 
	public TTT_JOIN() { }
	public TTT_JOIN(string fName ) 
	{
		mstrName = fName;
	}
     
}
public class TTT_CONFIRM_JOIN : Protobuf
{
	public string guid; 
	public TTT_CONFIRM_JOIN() { }
	public TTT_CONFIRM_JOIN(string fGuid) 
	{
		guid = fGuid;
	}
	
}

#endregion

#region 聊天
  
/// <summary>
/// The chat channel messages have no fields; only CT_PRIVATESAY carries a name.
/// </summary>
public class CT_WORLDSAY: Protobuf
{
	public CT_WORLDSAY(){}
}
public class CT_NATIONSAY: Protobuf
{
	public CT_NATIONSAY(){}
}
public class CT_GUILDSAY: Protobuf
{
	public CT_GUILDSAY(){}
}
public class CT_TEAMSAY: Protobuf
{
	public CT_TEAMSAY(){}
}
public class CT_GROUPSAY: Protobuf
{
	public CT_GROUPSAY(){}
}
public class CT_HALLSAY:Protobuf
{
    public CT_HALLSAY() { }
}
public class CT_PRIVATESAY: Protobuf
{
 	public  string mInvestigatorName;
	public CT_PRIVATESAY(){}
	public CT_PRIVATESAY(string fInvestigatorName)
	{
		mInvestigatorName = fInvestigatorName;
	}
}
public class CT_WOLF_CIVILIAN_SAY: Protobuf
{
	public CT_WOLF_CIVILIAN_SAY(){}
}
public class CT_WOLF_WOLF_SAY: Protobuf
{
	public CT_WOLF_WOLF_SAY(){}
}
public class CT_WOLF_GOAL_SAY: Protobuf
{
	public CT_WOLF_GOAL_SAY(){}
}
public class CT_NEW_GUILD_SAY: Protobuf
{
	public CT_NEW_GUILD_SAY(){}
}
public class CT_NEW_NATION_SAY: Protobuf
{
	public CT_NEW_NATION_SAY(){}
}
public class CT_NEW_MAP_SAY: Protobuf
{
	public CT_NEW_MAP_SAY(){}
}

#endregion

#region GVG工会聊天
/// <summary>
/// The argument constructor chains to the parameterless one before setting pos.
/// </summary>
public class CT_GUILD_CHAT : Protobuf
{
    public int pos;//工会军衔（一般聊天为-1）
    public CT_GUILD_CHAT() { }
    public CT_GUILD_CHAT(int position):this()
    {
        pos = position; 
    }
}
#endregion

#region 趣味题库相关
public class CT_QUESTION_WEB_REVERT_TIMES : Protobuf
{
	public CT_QUESTION_WEB_REVERT_TIMES() { }
}

#endregion

//增加邮件二级密码
public class CT_SET_EMAIL_PASSWORD : Protobuf
{
    /// <summary>
    /// The password is a public string field, set only by the argument constructor.
    /// </summary>
    public string password;
    public CT_SET_EMAIL_PASSWORD() { }
    public CT_SET_EMAIL_PASSWORD(string psw)
    {
        password = psw;
    }
}

public class CT_CLEAN_FLOWERS : Protobuf
{
	public CT_CLEAN_FLOWERS() { }
}

public class CT_RECV_GIFT_SUCCESS : Protobuf
{
   public CT_RECV_GIFT_SUCCESS() { }
}


/// <summary>
/// Blacklist messages: forgive carries a GUID, add carries a name, and pull carries nothing.
/// </summary>
public class CT_FORGIVE_BLACKPLAYER : Protobuf
{
    public CT_FORGIVE_BLACKPLAYER() { }
    public CT_FORGIVE_BLACKPLAYER(string guid)
    {
        mGuid = guid;
    }
    public string mGuid;
}
public class CT_PULL_BLAK_PLAYER : Protobuf
{
    public CT_PULL_BLAK_PLAYER() { }
}

public class CT_ADD_BLACKPLAYER : Protobuf
{
    public CT_ADD_BLACKPLAYER() { }

    public CT_ADD_BLACKPLAYER(string name)
    {
        mName = name;
    }

    public string mName;
}
