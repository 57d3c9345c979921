/*
 * Keeps a 256 by 256 fog-of-war texture for the current scene and clears it around the role as it
 * moves. OnEnterExploreScene sets the origin and world-to-texel ratios, and resets the texture
 * only when the region changes. OnRoleEnter and OnRoleMove pass positions to UpdateExplore.
 * UpdateExplore edits the shared pixel buffer and pushes the texture to every registered callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class ExploreControl : MonoBehaviour 
{	
	const int mciTexSize = 256;
	
	public Vector3 mvLastPos = Vector3.one;
	
	public bool mbRoleEnter = false;
	
	Vector3 mvOriginPos = Vector3.zero;
	public Texture2D mTexture;
		
	Color32[] mTexBuff = new Color32[ mciTexSize * mciTexSize ];
	
	/// <summary>
	/// Marks texels already fully revealed so the soft edge of later updates never darkens them
	/// again.
	/// </summary>
	bool[] mbExploered = new bool[ mciTexSize * mciTexSize ];
	float mfVisualRadius = 5;
	float mfWidthRatio = 1f;
	float mfHeightRatio = 1f;
	
	public Color mcExploreColor = new Color( 77f/255,77f/255,77f/255, 0 );
	public Color mcUnExploreColor = new Color( 69f/255, 69f/255, 69f/255, 0.9f );
	
	private static ExploreControl _instance;

	public static ExploreControl Instance
	{
		get
		{
			return _instance;
		}
	}
	
	// Use this for initialization
	void Awake () 
	{
		_instance = this;
		mExploreCalls.Clear();
	}
	
	void Start () 
	{

	}
	
	public delegate void OnExploreCallBack( Texture2D tex );
	
	List<OnExploreCallBack> mExploreCalls = new List<OnExploreCallBack>();
	
	static int preSceneId = -1;

	public void RegistCallback( OnExploreCallBack onExplore )
	{
		if ( !mExploreCalls.Contains( onExplore ) )
		{
			mExploreCalls.Add( onExplore );
		}
	}

	public void OnExploreTextureUpdated( Texture2D tex )
	{
		for ( int i = 0; i < mExploreCalls.Count; i++ )
		{
			if ( mExploreCalls[i] != null )
			{
				mExploreCalls[i]( tex );
			}
		}
	}
	
	public void OnEnterExploreScene( Vector3 vOriginPos,int iSceneWidth,int iSceneHeight,float fVisualRadius  )
	{
		_instance = this;
		// Callbacks are cleared on every scene entry, so listeners must call RegistCallback after
		// this to receive later updates.
		mExploreCalls.Clear();
		
		mvOriginPos = vOriginPos;
		
		// These map world units to texels; a 512-unit-wide scene gives 256 / 512 = 0.5 texels per
		// unit.
		mfWidthRatio = mciTexSize / (float)iSceneWidth;
		mfHeightRatio = mciTexSize / (float)iSceneHeight;
		
		mfVisualRadius = fVisualRadius;
		
		// Returning to the same region keeps the explored texels; OnExitCurrentScene sets
		// preSceneId to -1 to force a fresh fog on the next entry.
		if ( preSceneId != GameSceneManager.mintRegionID || mTexture == null )
		{
			preSceneId = GameSceneManager.mintRegionID;
			mTexture = new Texture2D( mciTexSize, mciTexSize, TextureFormat.ARGB32, false );
			mTexture.wrapMode = TextureWrapMode.Clamp;
			
			int ipixelNumber = mciTexSize * mciTexSize;
			
			for ( int i = 0; i < ipixelNumber; i++ )
			{
				mTexBuff[ i ] = mcUnExploreColor;
				mbExploered[ i ] = false;
			}
			
			mTexture.SetPixels32( mTexBuff );
			
			mTexture.Apply();
		}
		
		OnExploreTextureUpdated( mTexture );
	}

	public static void OnExitCurrentScene( )
	{			
		preSceneId = -1;
	}
	
	public void SetVisualRadius( float fVisualRadius )
	{
		mfVisualRadius = fVisualRadius;
	}

	public void OnRoleEnter( Vector3 vPos )
	{
		UpdateExplore( vPos );
	}

	public void OnRoleMove( Vector3 vPos )
	{
		float dx = vPos.x - mvLastPos.x;
		float dz = vPos.z - mvLastPos.z;
		
		// A move shorter than one world unit on the ground plane (squared distance below 1) does
		// not redraw the texture.
		if ( dx * dx + dz * dz < 1f ) return;
		
		UpdateExplore( vPos );
	}
	
	public void UpdateExplore( Vector3 vPos )
	{
		// Storing the position here rather than in OnRoleMove makes the one-unit threshold measure
		// from the last redraw.
		mvLastPos = vPos;
		
		Vector3 vRelativePos = vPos - mvOriginPos;
		
		int iStartX = Mathf.RoundToInt( ( vRelativePos.x - mfVisualRadius ) * mfWidthRatio );
		int iStartY = Mathf.RoundToInt( ( vRelativePos.z - mfVisualRadius ) * mfHeightRatio );
		int iEndX = Mathf.RoundToInt( ( vRelativePos.x + mfVisualRadius ) * mfWidthRatio );
		int iEndY = Mathf.RoundToInt( ( vRelativePos.z + mfVisualRadius ) * mfHeightRatio );
		
		// World x maps to texel column and world z to texel row, indexed in the buffers as column
		// + row * 256.
		int iLocalX = Mathf.RoundToInt( vRelativePos.x * mfWidthRatio );
		int iLocalY = Mathf.RoundToInt( vRelativePos.z * mfHeightRatio );
		iLocalX = Mathf.Clamp( iLocalX, 0, mciTexSize - 1 );
		iLocalY = Mathf.Clamp( iLocalY, 0, mciTexSize - 1 );
		
		// Radii are squared in texel space: with radius 20 and both ratios 0.5, the outer radius
		// squared is 100 and the fully revealed inner one is (20 - 10)^2 * 0.25 = 25, leaving a
		// band of 75 for the fade.
		int iWorldRadius2 = Mathf.RoundToInt( mfVisualRadius * mfVisualRadius * mfWidthRatio * mfHeightRatio );
		
		int iBlurDistance = 10;
		int iExploreRadius2 = Mathf.RoundToInt( ( mfVisualRadius - iBlurDistance ) * ( mfVisualRadius - iBlurDistance ) * mfWidthRatio * mfHeightRatio );
		iExploreRadius2 = iExploreRadius2 > 0 ? iExploreRadius2 : 0;
		
		int iBlurDis = iWorldRadius2 - iExploreRadius2;
		
		for ( int i = iStartY; i < iEndY; i++ )
		{
			if ( i < 0 || i >= mciTexSize ) continue;
			
			int isy = i * mciTexSize;
			
			for ( int j = iStartX; j < iEndX; j++ )
			{
				if ( j < 0 || j >= mciTexSize ) continue;
				
				int disx = j - iLocalX;
				int disy = i - iLocalY;
				int dis = disx * disx + disy * disy;
				
				if ( dis >= iWorldRadius2 ) continue;
					
				if ( dis < iExploreRadius2 )
				{
					mbExploered[j+isy] = true;
					mTexBuff[j+isy] = mcExploreColor;
				}
				else if ( dis > iExploreRadius2 && !mbExploered[j+isy] )
				{
					// In that example a texel at squared distance 50 lerps a third of the way from
					// the explored to the unexplored color, and is written only if that lowers its
					// alpha, so fog only ever thins.
					Color32 cc = Color32.Lerp( mcExploreColor, mcUnExploreColor, ( dis - iExploreRadius2 ) / (float)iBlurDis);
					
					if ( cc.a < mTexBuff[j+isy].a )
					{
						mTexBuff[j+isy] = cc;
					}
				}
			}
		}	
					
		mTexture.SetPixels32( mTexBuff );
		mTexture.Apply();
		
		OnExploreTextureUpdated( mTexture );
	}
	
	void BlurExploreTexture()
	{
		int ii = 0;
		
		for ( int i = 0; i < mciTexSize; i++ )
		{
			int isy = i * mciTexSize;
			
			int iu = i - 1;
			if ( iu < 0 ) iu = 0;
			int id = i + 1;
			if ( id == mciTexSize ) id = i;
			
			iu *= mciTexSize;
			id *= mciTexSize;
			
			for ( int j = 0; j < mciTexSize; j++ )
			{
				int jl = j - 1;
				if ( jl < 0 ) jl = 0;
				int jr = j + 1;
				if ( jr == mciTexSize ) jr = j;
				
				int cindex = j + isy;
				
				int rgb = mTexBuff[cindex].a;
				
				rgb += mTexBuff[jl+isy].a;
				rgb += mTexBuff[jr+isy].a;
				
				rgb += mTexBuff[j+iu].a;
				rgb += mTexBuff[j+id].a;
				
				rgb += mTexBuff[jl+iu].a;
				rgb += mTexBuff[jr+iu].a;
				
				rgb += mTexBuff[jl+id].a;
				rgb += mTexBuff[jr+id].a;
				
				rgb /= 9;

				Color32 cc = mTexBuff[cindex];
				
				cc.a = (byte)(rgb);
				
				if ( cc.a != 255 && cc.a != 0 )
				{
					ii++;
				}
			}
	    }
	}
}
