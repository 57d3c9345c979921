/*
 * Moves this object onto the scroll view's layer while its position lies inside the scroll view
 * panel's clip region, and onto the "Default" layer otherwise. Start registers the drag-finished
 * callback, caches the UIRoot position and manual height, and runs one check. LateUpdate then
 * repeats the check every frame.
 */
using UnityEngine;

public class CullModel : MonoBehaviour
{
	public UIScrollView m_scrollView;

	UIPanel m_ClipPanel;

	Transform m_CachedTrans;

	//得到目前滑动的窗口的裁剪区的范围
	Vector4 m_vVisibleArea = Vector4.zero;

	Vector3 m_vUIRootPos = Vector3.zero;

	float m_iManelHeight;

	void Start()
	{
		m_scrollView.onDragFinished = OnDragFinished;

		m_ClipPanel = m_scrollView.GetComponent<UIPanel>();

		//得到UI跟节点的位置，只得到一次，由于UI的位置不会变
		m_vUIRootPos = NGUITools.FindInParents<UIRoot>(m_ClipPanel.gameObject).transform.position;
		UIRoot RootUI = NGUITools.FindInParents<UIRoot>(m_ClipPanel.gameObject);
		m_iManelHeight = RootUI.manualHeight;
		m_vUIRootPos = RootUI.transform.position;
		Cull();
	}

	void OnSpringFinished()
	{
		Cull();
	}
	
	void OnDragFinished()
	{
		Cull();
	}

	void Update()
	{

	}

	void LateUpdate()
	{

		Cull();
	}

	void Cull()
	{
		if (!IsInArea())
		{
			NGUITools.SetLayer(GetCachedTrans().gameObject, LayerMask.NameToLayer("Default"));
		}
		else
		{
			NGUITools.SetLayer(GetCachedTrans().gameObject, m_scrollView.gameObject.layer);
		}
	}

	bool IsInArea()
	{
		//得到裁剪区的区域信息
		Vector4 vClipRegin = m_ClipPanel.finalClipRegion;
		m_vVisibleArea.x = vClipRegin.x - vClipRegin.z / 2f;
		// The 30 added here and subtracted at the top edge shrink the region vertically, so the
		// object counts as outside slightly before it reaches the panel's top or bottom.
		m_vVisibleArea.y = vClipRegin.y - vClipRegin.w / 2f + 30f;
		m_vVisibleArea.z = vClipRegin.x + vClipRegin.z / 2f;
		m_vVisibleArea.w = vClipRegin.y + vClipRegin.w / 2f - 30f;
		
		//获取裁剪区的pivot相对UI根节点的位置
		Vector3 vClipChar = m_ClipPanel.transform.position - m_vUIRootPos;

		//获取相对大小
		float iManelHeight = 2f;
		// Converts clip-region units to world units, e.g. a manualHeight of 640 gives 2 / 640 =
		// 0.003125.
		float ArreaSize = iManelHeight / m_iManelHeight;

		//设定裁剪区所占屏幕的比例
		m_vVisibleArea.x = vClipChar.x + m_vVisibleArea.x * ArreaSize;
		m_vVisibleArea.y = vClipChar.y + m_vVisibleArea.y * ArreaSize;
		m_vVisibleArea.z = vClipChar.x + m_vVisibleArea.z * ArreaSize;
		m_vVisibleArea.w = vClipChar.y + m_vVisibleArea.w * ArreaSize;

		Transform Temp = GetCachedTrans();
		Vector3 TempVec3 = Temp.position;
		return TempVec3.x >= m_vVisibleArea.x && TempVec3.x <= m_vVisibleArea.z &&
		TempVec3.y >= m_vVisibleArea.y && TempVec3.y <= m_vVisibleArea.w;

	}

	Transform GetCachedTrans()
	{
		if (m_CachedTrans == null)
		{
			m_CachedTrans = transform;
		}

		return m_CachedTrans;
	}
}
