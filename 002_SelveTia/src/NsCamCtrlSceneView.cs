/*
 * Free scene-view camera driven by the mouse. Zoom runs whenever input is enabled, right-drag
 * rotates the camera, and middle-drag pans the look-at point. Each drag re-runs target follow.
 * Each button's MouseCheck keeps the last cursor position, so movement is measured frame by frame.
 */
using UnityEngine;

public class NsCamCtrlSceneView : NsCameraControll {
	public struct MouseCheck {
		public Vector3 prevPos;
		public bool isDown;

		public void Reset() {
			prevPos = Vector3.zero;
			isDown = false;
		}
	}

	protected const float TranslateSensitivity = 0.02f;
	protected const float RotateSensitivitiy = 0.2f;
	
	protected MouseCheck _rightMouse;
	protected MouseCheck _middleMouse;

	public NsCamCtrlSceneView(CameraControllType controllType) 
		: base(controllType)
	{
		_rightMouse = new MouseCheck();
		_middleMouse = new MouseCheck();
	}
	

	public override void Start() {
		_rightMouse.Reset();
		_middleMouse.Reset();
	}

	public override void Update() {
		if (camera.isEnableInput) {
			ProcessInput();
		}
	}

	protected override void ProcessInput() {
		camera.ProcessZoom();

		// 시점   - 우클릭 후 마우스 드래그
		// 이동 - 휠클릭 후 마우스 드래그
		if (Input.GetMouseButtonDown(1)) {
			// prevPos is set only when a press begins, so the first drag frame has zero delta.
			if (false == _rightMouse.isDown) {
				_rightMouse.prevPos = Input.mousePosition;
			}
			_rightMouse.isDown = true;
		}

		if (Input.GetMouseButtonUp(1)) {
			_rightMouse.isDown = false;
		}

		if (_rightMouse.isDown) {
			float distance = Vector3.Distance(Input.mousePosition, _rightMouse.prevPos);
			// Normalizing and then scaling by the distance gives back the raw difference, so 10
			// pixels of movement become 2 degrees. The swap makes horizontal motion turn about y
			// and vertical motion, negated, turn about x.
			Vector3 delta = (Input.mousePosition - _rightMouse.prevPos).normalized * distance * RotateSensitivitiy;
			float x = delta.x;
			delta.x = delta.y * -1.0f;
			delta.y = x;
			camera.transform.rotation = Quaternion.Euler(delta + camera.transform.rotation.eulerAngles);

			camera.ProcessTargetFollow();

			_rightMouse.prevPos = Input.mousePosition;
		}

		if (Input.GetMouseButtonDown(2)) {
			if (false == _middleMouse.isDown) {
				_middleMouse.prevPos = Input.mousePosition;
			}
			_middleMouse.isDown = true;
		}

		if (Input.GetMouseButtonUp(2)) {
			_middleMouse.isDown = false;
		}

		if (_middleMouse.isDown) {
			float distance = Vector3.Distance(Input.mousePosition, _middleMouse.prevPos);
			Vector3 delta = (Input.mousePosition - _middleMouse.prevPos).normalized * distance * TranslateSensitivity;
		    // The delta is negated, so the look-at point moves opposite to the drag. It is then
		    // rotated into camera space, so 50 pixels become 1 unit along the camera's own axes.
		    delta *= -1.0f;
			delta = (camera.transform.rotation) * delta;
			
			camera.lookAtPoint += delta;

			camera.ProcessTargetFollow();

			_middleMouse.prevPos = Input.mousePosition;
		}
	}

}
