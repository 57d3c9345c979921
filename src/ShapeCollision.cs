/*
 * Defines an oriented 2D rectangle and a circle, with static overlap tests between them and a
 * circle-versus-sector test on the XZ plane. The circle-rectangle test works in three steps. It
 * first rejects with a bounding circle, then accepts when the circle centre lies inside, and
 * finally checks the centre's distance to each of the four edges. The segment distance comes from
 * GetNearestDistance, which uses Heron's formula when the nearest point lies strictly between the
 * endpoints.
 */
using UnityEngine;

/// <summary>
/// pos is the centre. orient is a unit facing vector: height is measured along it and width along
/// its perpendicular.
/// </summary>
public struct Rectangle2D
{
	public Rectangle2D(Vector2 o, float fOrientAngle, float w, float h)
	{
		pos = o;
		Vector2 dir = Vector2.zero;
		// The angle is in radians, and 0 faces +y; e.g. π/2 gives orient (1, 0).
		dir.x = Mathf.Sin(fOrientAngle);
		dir.y = Mathf.Cos(fOrientAngle);
		orient = dir;
		width = w;
		height = h;
		orient.Normalize();
	}
	
	public Rectangle2D(Vector2 o, Vector2 dir, float w, float h)
	{
		pos = o;
		orient = dir;
		width = w;
		height = h;
		orient.Normalize();
	}
	
	public Vector2 pos;
	public Vector2 orient;
	public float width;
	public float height;
}

public struct Cricle2D
{
	public Cricle2D(Vector2 o, float r)
	{
		pos = o;
		radius = r;
	}
	
	public Cricle2D(Cricle2D c)
	{
		pos = c.pos;
		radius = c.radius;
	}
	
	public Vector2 pos;
	public float radius;
}

public class ShapeCollision
{
	private const float EPSILON = 0.00001f;
	private const float MY_PI = 3.1415926f;
    /// <summary>
    /// 圆和扇形碰撞
    /// </summary>
    /// <param name="sPos">扇形发起者坐标</param>
    /// <param name="SectorPos">扇形位置</param>
    /// <param name="forward">扇形发起者朝向</param>
    /// <param name="circlePos">圆坐标</param>
    /// <param name="circleRadius">圆半径</param>
    /// <param name="hitRangeCylinder">碰撞数据</param>
    public static bool CheckCricleInSector(Vector3 sPos, Vector3 SectorPos, Vector3 forward, Vector3 circlePos, float circleRadius, HitRangeCylinder hitRangeCylinder)
    {
        // Ring test on X and Z. The circle must reach between the inner and outer radius: with
        // iMinRadius 2, iMaxRadius 5 and radius 1, the distance must lie in [1, 6]. This distance
        // is measured from SectorPos, while the angle below is measured from sPos.
        float Distance = MathUtils.Distance2D(SectorPos.x, SectorPos.z, circlePos.x, circlePos.z);
        if (Distance > hitRangeCylinder.iMaxRadius + circleRadius || Distance < hitRangeCylinder.iMinRadius - circleRadius)
        {
            return false;
        }

        float halfAngle = hitRangeCylinder.iAngle * 0.5f;
        Vector3 toEnemyVec = circlePos - sPos;
        toEnemyVec.y = 0;      

        forward.y = 0;
        // Vector3.Angle returns unsigned degrees from 0 to 180, so iAngle is the full sector width
        // in degrees and is split evenly on both sides of forward.
        float curAngle = Vector3.Angle(forward, toEnemyVec);
        if (curAngle > halfAngle)
        {
            if (circleRadius == 0)
            {
                return false;
            }

            // Outside the half angle, the circle still hits if sin(excess angle) × Distance is
            // within its radius. Dividing by 57.29578 (degrees per radian) converts to radians,
            // and the excess is capped at 90° so the sine stays ≤ 1. E.g. an excess of 30° at
            // Distance 4 gives 2.
            float dAngle = curAngle - halfAngle;
            float dis = Mathf.Sin(Mathf.Min(dAngle, 90f) / 57.29578f) * Distance;
            if (dis > circleRadius)
            {
                return false;
            }
        }

        return true;
    }


	public static bool CheckCricleInRectangle(Cricle2D targetShape, Rectangle2D rangeShape)
    {
		// Half of width plus height is never smaller than the half-diagonal, so this early
		// rejection never drops a real overlap.
		float br = (rangeShape.height + rangeShape.width) * 0.5f;
		if (false == CheckCricleInCricle(targetShape, new Cricle2D(rangeShape.pos, br)))  
		{           
			return false;
		}
		
		if (true == CheckPointInRectangle(targetShape.pos, rangeShape))  
		{
			return true;
		}
		
		// left is orient rotated 90° counterclockwise. v1 to v4 run around the rectangle in order,
		// so each consecutive pair below is one edge.
		float hw = rangeShape.width * 0.5f;
		float hh = rangeShape.height * 0.5f;
		Vector2 left = Vector2.zero;
		left.x = -rangeShape.orient.y;
		left.y = rangeShape.orient.x;
		Vector2 vh = rangeShape.orient * hh;
		Vector2 vw = left * hw;
		Vector2 v1 = rangeShape.pos - vh - vw;
		Vector2 v2 = rangeShape.pos + vh - vw;
		Vector2 v3 = rangeShape.pos + vh + vw;
		Vector2 v4 = rangeShape.pos - vh + vw;

		float dist = 0.0f;
		GetNearestDistance(v1, v2, targetShape.pos, out dist);  
		// The comparison is strict, so a circle that only touches an edge is not a hit here,
		// whereas CheckCricleInCricle counts touching.
		if (dist < targetShape.radius)  
		{
			return true;
		}
		GetNearestDistance(v2, v3, targetShape.pos, out dist);    
		if (dist < targetShape.radius) 
		{
			return true;
		}
		GetNearestDistance(v3, v4, targetShape.pos, out dist);

		if (dist < targetShape.radius)
		{
			return true;
		}
		GetNearestDistance(v4, v1, targetShape.pos, out dist);  
		if (dist < targetShape.radius)
		{
			return true;
		}

		return false;
    }
	
	/// <summary>
	/// The offset from the centre is projected onto the facing axis and the left axis. A point is
	/// inside if it is within half the height along the facing axis and half the width across it;
	/// points on the border count as inside.
	/// </summary>
	public static bool CheckPointInRectangle(Vector2 pt, Rectangle2D rangeShape)
    {
		Vector2 d = pt - rangeShape.pos;
		float depForward = Vector2.Dot(d, rangeShape.orient);  
		if (Mathf.Abs(depForward) > rangeShape.height * 0.5f)
		{
			return false;
		}
		
		Vector2 left = Vector2.zero;
		left.x = -rangeShape.orient.y;
		left.y = rangeShape.orient.x;
		float depLeft = Vector2.Dot(d, left); 
		if (Mathf.Abs(depLeft) > rangeShape.width * 0.5f)
		{
			return false;
		}
		
		return true;
    }
	
	/// <summary>
	/// Return codes: 0 means pt sits on an endpoint (dist 0); -2 means ptA is nearest; -1 means ptB
	/// is nearest; 1 means perpendicular distance to the segment, or distance to ptB when the
	/// segment has zero length.
	/// </summary>
	public static int GetNearestDistance(Vector2 ptA, Vector2 ptB, Vector2 pt, out float dist)
    {
		Vector2 vecA = (ptA - pt);
		Vector2 vecB = (ptB - pt);
		
		Vector2 lineAB = (ptB - ptA);
		
		float l1 = vecB.magnitude;
		if (l1 <= EPSILON) 
		{ 
			dist = 0; 
			return 0; 
		}
		
		float l2 = vecA.magnitude;
		if (l2 <= EPSILON) 
		{ 
			dist = 0; 
			return 0; 
		}
		
		float al = lineAB.magnitude;
		if (al <= EPSILON) 
		{ 
			dist = l1; 
			return 1; 	
		}
		
		// The obtuse-angle test uses squared sides: if the angle at ptA is 90° or more, no point
		// between the endpoints is closer than ptA itself.
		if (l1 * l1 >= l2 * l2 + al * al) 
		{
			dist = l2; 
			return -2; 
		}
		
		if (l2 * l2 >= l1 * l1 + al * al) 
		{
			dist = l1; 
			return -1; 
		}
		
		// Heron's formula gives the triangle's area S from its three sides, and the height over
		// base al is 2S/al. E.g. l1 = 5, l2 = 5, al = 6 gives p = 8, S = √144 = 12, dist = 4.
		float p = (l1 + l2 + al) * 0.5f;
		float S = Mathf.Sqrt(p * (p - l1) * (p - l2) * (p - al));
		dist = 2 * S / al;
		
		return 1; 	
    }
	
	public static bool CheckCricleInCricle(Cricle2D targetShape, Cricle2D rangeShape)
    {
		if (true == CheckPointToPointLessDist(targetShape.pos, rangeShape.pos, targetShape.radius + rangeShape.radius))
		{
			return true;
		}
		return false;   
    }
	
	public static bool CheckPointToPointLessDist(Vector2 pt1, Vector2 pt2, float distance)
    {
		Vector2 t = pt1 - pt2;
		// Comparing squared lengths avoids a square root. Points exactly distance apart count as
		// within.
		return distance * distance >= t.x * t.x + t.y * t.y;
    }
}
