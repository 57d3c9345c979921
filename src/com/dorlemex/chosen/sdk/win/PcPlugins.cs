/*
 * Exposes public instance methods that take game, account, server, log-upload and timing
 * arguments, but every body is empty. Each call returns at once with no effect and no shared
 * state, so calls may come in any order.
 */
using UnityEngine;

namespace com.dorlemex.chosen.sdk.win
{
    /// <summary>
    /// Holds no fields, so instances carry no state and any number can coexist.
    /// </summary>
    public class PcPlugins
    {
		public PcPlugins()
		{
		}
		public void U3D_InitAddress(string strUrlTC)
		{

		}
		public void U3D_Init(int nGameID, string strChannelID, string strGameLogPath, bool traceLog)
		{

		}
		public void U3D_Activate()
		{

		}
		public void U3D_Launch()
		{
		}
		public void SaveLoadStartTime()
		{

		}
		public void U3D_LoadResource(bool bIsSuccess)
        {

		}
		public void SaveLoginTime()
		{
		}
		public void U3D_Login(string strAccount, string strRoleName, int nServerId, string strServerIp, bool bIsSuccess)
		{
		}
		public void SaveCreateRoleTime()
		{

		}
		public void U3D_CreateRole(string strRoleName, bool bIsSuccess)
		{

		}
		/// <summary>
		/// Overloaded by a three-argument version further down; a call passing a single int binds
		/// here.
		/// </summary>
		public void U3D_OnStop(int nPutTime)
		{

		}
		/// <summary>
		/// A call with no arguments binds here rather than to the overload taking channel, account
		/// and game id.
		/// </summary>
		public void U3D_OnStart()
		{

		}
		public void U3D_IntoGame()
		{

		}
		public void U3D_Exit()
		{

		}
		public void U3D_Upgrade(bool bIsSuccess)
		{

		}
		public void U3D_Frame(int nFrame)
		{

		}
		public void U3D_OnStart(string strChannelId, string strAccount, int nGameId)
		{

		}
		public void U3D_OnStop(string strChannelId, string strAccount, int nGameId)
		{

		}
		/// <summary>
		/// Every argument is ignored.
		/// </summary>
		public void U3D_Event(DataCollectType strEventId, string strChannelId, string strAccount, int nGameId)
		{

		}
		public void U3D_InitExceptionCatcher(bool bEnableSubmitPhoneNumber)
		{

		}
		public void U3D_SendUpdateInfo(string strUrl)
		{
		}
		public void U3D_UploadLogFile(string strAddress, string strFilePath, string strFilePath1)
		{

		}
		public void U3D_UploadLogFileByZip(string strAddress, string strFilePath, string strFilePath1, int zipSize)
		{

		}
		public void U3D_SetScene(string strSceneID)
		{

		}
        public void U3D_SubmitPhoneNumber(string strPhoneNum)
        {

        }
        public void U3D_SetkartunUrl(string strUrl)
        {

        }
        /// <summary>
        /// Nothing is stored, so no later call can read this value back.
        /// </summary>
        public void U3D_SetTickCount(uint dTickCount, bool log)
        {

        }
        public void U3D_SendkartunToServer(string strUrl)
        {

        }
    }
}
