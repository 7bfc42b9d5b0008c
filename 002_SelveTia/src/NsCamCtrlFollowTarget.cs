/*
 * Camera mode that eases the look-at point toward the target position while lerping and snaps to
 * it otherwise. It then applies zoom input if input is enabled and lets the camera follow.
 */
using UnityEngine;

public class NsCamCtrlFollowTarget : NsCameraControll {
	private const float LerpEndDistance = 0.01f;

	public NsCamCtrlFollowTarget(CameraControllType controllType) 
		: base(controllType)
	{

	}

	public override void Update() {
		if (true == camera.isLerping) {
			if (camera.lookAtPoint != camera.targetPosition) {
				// The lerp moves a fixed fraction per frame, not scaled by delta time. Within 0.01
				// of the target it snaps and ends lerping.
				camera.lookAtPoint = Vector3.Lerp(camera.lookAtPoint, camera.targetPosition, camera._targetChangeSpeed);

				float distance = Vector3.Distance(camera.lookAtPoint, camera.targetPosition);
				if (LerpEndDistance >= distance) {
					camera.lookAtPoint = camera.targetPosition;
					camera.isLerping = false;
				}
			}
		}
		else {
			camera.lookAtPoint = camera.targetPosition;
		}

		if (camera.isEnableInput) {
			ProcessInput();
		}

		camera.ProcessTargetFollow();
	}

	protected override void ProcessInput() {
		camera.ProcessZoom();
	}

}
