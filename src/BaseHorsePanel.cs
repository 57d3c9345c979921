/*
 * Base for horse sub-panels that switch between a locked and an open view under one root object
 * and remember the ride being shown. Subclasses extend OnStart to find more widgets and
 * OnSetCurrent to refresh for a new ride.
 */
using UnityEngine;
public class BaseHorsePanel
{
	protected GameObject mRoot;

	private bool bunlock;

	protected GameObject mLockPart;

	protected GameObject mOpenPart;

	protected LocalRideVo curRideVo;

	protected MountsPanel.RemoteRideVo mCurRemoteRideVo;

	/// <summary>
	/// The setter shows the "Lock" child and hides "Open", or the reverse; it does nothing visible
	/// if either child was not found.
	/// </summary>
	protected bool bUnLock
	{
		get
		{
			return bunlock;
		}
		set
		{
			bunlock = value;
			if (mLockPart != null && mOpenPart != null)
			{
				mLockPart.SetActive(!bunlock);
				mOpenPart.SetActive(bunlock);
			}
		}
	}

	public BaseHorsePanel(GameObject go)
	{
		mRoot = go;
		OnStart();
	}

	protected virtual void RestPanel()
	{
		bUnLock = false;
	}

	protected virtual void OnStart()
	{
		mLockPart = IView.GetChild("Lock", mRoot);
		mOpenPart = IView.GetChild("Open", mRoot);
	}

	public virtual void OnDestroy()
	{
		mLockPart = null;
		mOpenPart = null;
		curRideVo = null;
		mCurRemoteRideVo = null;
	}

	public virtual void OnSetCurrent(LocalRideVo rideVo, MountsPanel.RemoteRideVo remote)
	{
		curRideVo = rideVo;
		mCurRemoteRideVo = remote;
	}
}
