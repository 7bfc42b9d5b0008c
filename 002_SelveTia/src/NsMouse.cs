using UnityEngine;

public class NsMouse
{
	public static Vector3 GetWorldPosition()
	{
		// 1. 카메라 위치를 찾는다.
		Vector3 position = Camera.main.transform.position;
		
		// 2. 마우스 포인터 위치를 이동시킬 Plane과의 거리로 지정
		Vector3 screenPoint = Input.mousePosition;
		// Depth 1 only picks a point in front of the camera, which gives the ray direction.
		screenPoint.z = 1.0f;
		
		// 3. 마우스 포인터의 SceenSpace포지션을 WorldSpace로 변환
		Vector3 worldPosition = Camera.main.ScreenToWorldPoint(screenPoint);
		
		Vector3 direction = worldPosition - position;
		direction = Vector3.Normalize(direction);
		
		// Cosine between the ray and straight down. It must be positive, with the ray pointing
		// down, to reach the y = 0 plane.
		float h = Vector3.Dot(direction, Vector3.up * -1.0f);
		// Distance along the ray to y = 0. For example, camera height 10 with h 0.5 gives 20.
		float dist = position.y / h;
		
		Vector3 finalMousePos = position + (direction * dist);
		finalMousePos.y = 0.0f;
		
		return finalMousePos;
	}
}
