/*
 * Gives Unity code an iOS payment entry point whose calls, as written here, only trace their
 * arguments. Each U3D_ method writes its parameters through LogSystem.LogWarning while bTraceLog
 * is true, which holds until SetLogState turns it off. Any exception raised while logging is
 * caught and passed to LogSystem.LogError instead of reaching the caller. The on...CallBack
 * methods take a JSON string, and of these only onPaymentFinishedCallBack acts, logging that JSON
 * under the same switch. Create returns null, so callers cannot obtain an instance through it.
 */
using UnityEngine;
using com.dorlemex.chosen.sdk.ios;
using com.dorlemex.chosen.sdk;

namespace com.dorlemex.chosen.sdk.ios
{
	/// <summary>
	/// A MonoBehaviour, so it has to sit on a GameObject; its Start has no body.
	/// </summary>
	public class IOS_PaySdk : UnityEngine.MonoBehaviour
	{
		/// 请求json报文触发回调函数 parram[in]json json字符串
		public delegate void JsonResultHandler (string json);
		
		/// <summary>
		/// Handler slots for product list, order and pay results, each a JsonResultHandler delegate
		/// that stays null until assigned.
		/// </summary>
		private JsonResultHandler onProductsResultHandler;	
		private JsonResultHandler onSnailOrderResultHandler;	
		private JsonResultHandler onPayForProductHandler;	
		//用作业断网了商品没有充值完成
		private JsonResultHandler onBreakSnailOrderResultHandler;
		/// <summary>
		/// Trace switch checked by each method that logs; it starts true and changes only through
		/// SetLogState.
		/// </summary>
		private bool bTraceLog=true; 
		void Start()
		{
		}

		/// <summary>
		/// Takes a GameObject but returns null whatever is passed, so a caller must not dereference
		/// the result.
		/// </summary>
		public static IOS_PaySdk Create (GameObject messageObj)
		{	
			return null;
		}
		/// Sets the log state.打开关闭日志log输入
		/// <param name="logState">If set to <c>true</c> open.</param>
		public void SetLogState(bool logState)
		{
			// Later calls see the new value at once. False silences every warning below, while the
			// LogError calls in the catch blocks still run if an exception occurs.
			bTraceLog=logState;
		}
		/// <summary>
		/// U3d的set消息事件触发 AddPaymentCreateOrderCallBack(addOrderPaySaveRespose : NotificationCallBack).创建肥肉订单响应消息
		/// </summary>
		/// <param name='json'>订单报文</param>
		public void onBreakPaymentCreateOrderCallBack (string json)
		{
		}
		
		/// <summary>
		/// U3D的set消息事件触发  AddPaymentProductsListCallBack (requestProductListComplete:NotificationCallBack)  获得商品详情信息
		/// </summary>
		/// <param name='json'>商品详细报文</param>
		public void onPaymentProductsListCallBack (string json)
		{
		}
		
		/// <summary>
		/// U3D的set消息事件触发 AddPaymentCreateOrderCallBack(addOrderPaySaveRespose : NotificationCallBack) 创建肥肉订单响应消息
		/// </summary>
		/// <param name='json'>订单报文</param>
		public void onPaymentCreateOrderCallbBack (string json) 
		{
		}
		
		/// <summary>
		/// U3D的set消息事件触发  AddPaymentFinishedCallBack(finishAppstorePay : NotificationCallBack) appstore充值成功的回调
		/// </summary>
		/// <param name='json'>充值成功的后的报文</param>
		public void onPaymentFinishedCallBack (string json)
		{
			// With tracing on, the received JSON is logged unchanged; with it off this callback
			// does nothing.
			if (bTraceLog)
			{
				LogSystem.LogWarning("IOS_PaySdk::onPaymentFinishedCallBack json = ", json);
			}
		}

		/// <summary>
		/// snailpayment ↓ conteroller 的app-delege的注册initAppStorePayment接口  初始化支付
		/// </summary>
		/// <param name='agentid'>渠道号</param>
		public void U3D_callInitAppStorePayment (string sAgentid)
		{
			// The try wraps only the logging call, so an exception while formatting or writing the
			// trace goes to LogError and the method returns normally.
			try {
				if (bTraceLog)
				{
					LogSystem.LogWarning("IOS_PaySdk::U3D_callInitAppStorePayment sAgentid = ", sAgentid);
				}
			} catch (System.Exception e) {
				LogSystem.LogError( "IOS_PaySdk U3D_callInitAppStorePayment : ", e.ToString ());
			}
		}
		/// <summary>
		/// Traces the game server id, aid, role name and role uid when tracing is on.
		/// </summary>
		public void U3D_callInlizationRenewApplePayWithGameSeverid(string gameserverid,string aid,string roleName,string roleUid)
		{
			try {
				if (bTraceLog)
				{
					// Arguments alternate between label and value, so the output reads
					// gameserverid = ..., aid = ..., and so on; keep each pair together when
					// adding a parameter.
					LogSystem.LogWarning("IOS_PaySdk::U3D_callInlizationRenewApplePayWithGameSeverid gameserverid = ", gameserverid, " aid = ", aid
					                     ," roleName = ", roleName, " roleUid = ", roleUid);
				}
			} catch (System.Exception e) {
				LogSystem.LogError( "IOS_PaySdk U3D_callInlizationRenewApplePayWithGameSeverid : ", e.ToString ());
			}
		}
		/// <summary>
		/// snailpayment ↓  再次请求商品信息
		/// </summary>
		/// <param name='pids'>计费点的商品id是sring格式商品否则请求失败</param>
		public void U3D_requstProductsListFromAppStore (string pids,JsonResultHandler handler)
		{
			// Same pattern as above: a guarded trace inside a try, with failures routed to
			// LogError.
			try {
				if (bTraceLog)
				{
					// pids is written as one string; handler is not part of the message.
					LogSystem.LogWarning("IOS_PaySdk::U3D_requstProductsListFromAppStore pids = ", pids);
				}
			} catch (System.Exception e) {
				LogSystem.LogError( "IOS_PaySdk U3D_requstProductsListFromAppStore : ", e.ToString ());
			}
		}
		
		/// <summary>
		/// snailpayment ↓  获取支付订单接口
		/// </summary>
		/// <param name='aid'>nsstring指针肥肉通行证</param>
		/// <param name='cid'>nsstring指针金米角色id</param>
		/// <param name='gameserverid'>nsstring指针服务器id</param>
		/// <param name='productid'>ns字符串指针商品id</param>
		/// <param name='handler'>JsonResultHandler delegate.订单结果代理事件</param>
		public void U3D_requestToCreateSnailOrder (string aid,string cid,string serverid,string productid,JsonResultHandler handler)
		{
			// Traces the four order fields in parameter order when tracing is on.
			try {
				if (bTraceLog)
				{
					// Each label in the message matches the parameter name it precedes, for
					// example serverid = followed by serverid.
					LogSystem.LogWarning("IOS_PaySdk::U3D_requestToCreateSnailOrder aid = ", aid, " cid = ", cid, " serverid = ", serverid, " productid = ", productid);
				}
			} catch (System.Exception e) {
				LogSystem.LogError( "IOS_PaySdk U3D_requestToCreateSnailOrder : ", e.ToString ());
			}
		}
		/// <summary>
		/// snailpayment ↓ 去支付医院 出发appstore支付
		/// </summary>
		/// <param name='productid'>商品id</param>
		/// <param name='gameserverid'>gameserviceid游戏服务器id</param>
		/// <param name='snailorderid'>snailOrder插件生成的订单号</param>
		/// <param name='aid'>肥肉通行证</param>
		public void U3D_requestToPayForProduct (string productid,string gameserverid,string snailorderid,string aid,string extend,JsonResultHandler handler)
		{
			// Traces productid, gameserverid, snailorderid, aid and extend, in that order.
			try {
				if (bTraceLog)
				{
					// extend comes last, after aid; handler is not included.
					LogSystem.LogWarning("IOS_PaySdk::U3D_requestToPayForProduct productid = ", productid, " gameserverid = ", gameserverid, " snailorderid = ", snailorderid, " aid = ", aid, " extend = ", extend);
				}
			} catch (System.Exception e) {
				LogSystem.LogError( "IOS_PaySdk U3D_requestToPayForProduct : ", e.ToString ());
			}
		}
		
		/// <summary>
		/// anysdk 获取创建订单。插件的获取订单接口
		/// </summary>
		/// <param name='serverid'>服务器id</param>
		/// <param name='accountID'>anysdk帐号</param>
		/// <param name='extra'>anysdk扩展参数</param>
		public void U3D_callAnysdkToCreateOrder (string serverid,string accountID,string extra,JsonResultHandler handler)
		{
			// Traces serverid, accountID and extra when tracing is on.
			try {
				if(bTraceLog)
				{
					LogSystem.LogWarning("IOS_PaySdk::U3D_callAnysdkToCreateOrder serverid = ", serverid, " accountID = ", accountID, " extra = ", extra);
				}
			} catch (System.Exception e) {
				LogSystem.LogError( "IOS_PaySdk U3D_callAnysdkToCreateOrder : ", e.ToString ());
			}
		}
		
		/// <summary>
		///  anysdk appstore调用callAnysdkToPayForProduct
		/// </summary>
		/// <param name='account'>肥肉通行证(用于和appstore商品id对应)</param>
		/// <param name='serverid'>服务器id</param>
		/// <param name='serial'>anysdk获得的订单号</param>
		/// <param name='productid'>计费点productid</param>
		/// <param name='amount'>传过来=1,可能有不同时候充值需要但</param>
		/// <param name='price'>计费点时间数据格式string</param>
		/// <param name='pname'>计费点productname</param>
		/// <param name='desc'>游戏java层发过来的游戏扩展数据字段</param>
		/// <param name='backUrl'>支付结果通知地址。
		/// 可能会有更新或者运维独立配置改接口，最好不要直接写死。请安游戏区分</param>
		/// <param name='fontUrl'>前端地址</param>
		/// <param name='extra'>游戏java层发过来的游戏扩展数据字段</param>
		public void U3D_callAnysdkToPayForProduct (string account,string serverid,string serial,string productid,
		                                            int amount,string price,string pname,string desc,string backUrl,string fontUrl,string extra)
		{
			// The widest trace here: eleven parameters, one of them the int amount, are logged in
			// declaration order.
			try {
				if (bTraceLog)
				{
					// amount is passed as an int between the string pairs, and the message
					// continues across three source lines as one call.
					LogSystem.LogWarning("IOS_PaySdk::U3D_callAnysdkToPayForProduct account = ", account, " serverid = ", serverid, " serial = ", serial 
				                     , " productid = ", productid, " amount = ", amount, " price = ", price, " pname = ", pname, " desc = ", desc 
				                     , " backUrl = ", backUrl, " fontUrl = ", fontUrl, " extra = ", extra);
				}
			} catch (System.Exception e) {
				// The error message names the method, so each entry point's failures can be told
				// apart in the log.
				LogSystem.LogError( "IOS_PaySdk U3D_callAnysdkToPayForProduct : ", e.ToString ());
			}
		}
	}
	}
