/*
 * Maps the ColliderShape enum onto Unity collider components, with Sphere and Pie both using a
 * SphereCollider and Box using a BoxCollider. AddCollider reuses an existing component of the
 * matching type before adding a new one. SetColliderShape then writes size or radius plus center,
 * so the collider passed to it must already match the shape, which IsCorrectShape can check.
 * GetDrawColliderShape is the only method that tells Sphere and Pie apart, for outline drawing.
 */
using UnityEngine;

public class NsColliderUtil
{
	/*
	 * @brief 입력된 Shape인지 체크
	 */ 
	public static bool IsCorrectShape(Collider collider, ColliderShape shape)
	{
		switch(shape)
		{
		case ColliderShape.Box:
			if(collider is BoxCollider)
			{
				return true;
			}
			break;
			
		case ColliderShape.Sphere:
		case ColliderShape.Pie:
			if(collider is SphereCollider)
			{
				return true;
			}
			break;
		}
		return false;
	}

	public static Collider AddCollider(ColliderShape shape, GameObject target)
	{
		// Stays null for any shape value other than Box, Sphere or Pie, and callers then get null
		// back.
		Collider collider = null;
		switch(shape)
		{
		case ColliderShape.Box:
			collider = target.GetComponent<BoxCollider>();
			if(null == collider)
			{
				collider = target.AddComponent<BoxCollider>();
			}
			break;
				
		case ColliderShape.Sphere:
		case ColliderShape.Pie:
			collider = target.GetComponent<SphereCollider>();
			if(null == collider)
			{
				collider = target.AddComponent<SphereCollider>();
			}
			break;
		}
		return collider;
	}

	public static void SetColliderShape(ColliderShape shape, Vector3 info0, Vector3 info1, ref Collider target)
	{
		switch(shape)
		{
		case ColliderShape.Box:
			BoxCollider boxCollider = target as BoxCollider;
			// For a box, info0 is the full size and info1 the center; target must be a BoxCollider
			// here, since the as-cast gives null otherwise.
			boxCollider.size = info0;
			boxCollider.center = info1;
			break;
				
		case ColliderShape.Sphere:
		case ColliderShape.Pie:
			SphereCollider sphereCollider = target as SphereCollider;
			// Only info0.x is read as the radius; info0.y and info0.z are ignored for spheres and
			// pies.
			sphereCollider.radius = info0.x;
			sphereCollider.center = info1;
			break;
		}
	}

	/*
	 * @brief 외곽선을 그리기 위해서 Shape로 변환
	 */ 
	public static DrawColliderShape GetDrawColliderShape(ColliderShape shape)
	{
		// Box is the fallback for any unlisted shape value.
		DrawColliderShape drawShape = DrawColliderShape.BoxCollider;
		switch(shape)
		{
		case ColliderShape.Box:
			drawShape = DrawColliderShape.BoxCollider;
			break;
			
		case ColliderShape.Sphere:
			drawShape = DrawColliderShape.SphereCollider;
			break;
			
		case ColliderShape.Pie:
			drawShape = DrawColliderShape.FanShapeCollider;
			break;
		}
		return drawShape;
	}
}
