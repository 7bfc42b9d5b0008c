/*
 * Loops a row of ground pieces tagged GroundModel. While scrolling is active, a leftmost piece
 * that has passed a threshold behind the standard position is moved to just right of the rightmost
 * piece. A coroutine turns the skybox material's _Rotation at a rate tied to the ground move
 * speed.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class NsGroundScroller : MonoBehaviour {

	private GameObject[] _grounds;

	[SerializeField]
	private float _widthOneGroundPiece;

	[SerializeField]
	private float _moveSpeed;

	private Skybox _skybox;

	[SerializeField]
	private float _skyboxScrollRate;

	private float _standardPosition;
	private bool _isScrolling;

	private IEnumerator<float> _coroutineSkybox;

	private void Start() {

		_grounds = GameObject.FindGameObjectsWithTag("GroundModel");
		if (_grounds == null) {
			enabled = false;
		}

		// Sorting by ascending x makes index 0 the leftmost piece and the last index the
		// rightmost; Update keeps this order by rotating the array after each move.
		Array.Sort(_grounds, delegate(GameObject model1, GameObject model2) {
			if (model1.transform.position.x == model2.transform.position.x) {
				return 0;
			} else {
				if (model1.transform.position.x < model2.transform.position.x) {
					return -1;
				} else {
					return 1;
				}
			}
		});

		_skybox = GameObject.FindObjectOfType<Skybox>() as Skybox;

		_isScrolling = false;
		_standardPosition = 0.0f;

		_coroutineSkybox = NsCoroutine.RunCoroutine(SkyboxRotator());
	}

	private void OnDestroy() {
		NsCoroutine.KillCoroutine(_coroutineSkybox);
	}

	private IEnumerator<float> SkyboxRotator() {
		if (null != _skybox && null != _skybox.material) {
			int skyboxShaderRotationID = Shader.PropertyToID("_Rotation");

			var uvSum = 0.0f;

			while (true) {

				// Each step waits 0.05 s but adds the current frame's Time.deltaTime, so the
				// rotation grows by one frame's worth per step.
				yield return NsCoroutine.WaitForSeconds(0.05f);

				uvSum += Time.deltaTime * _moveSpeed * _skyboxScrollRate;
				_skybox.material.SetFloat(skyboxShaderRotationID, uvSum);
			}
		}
	}

	private void Update() {

		if (_isScrolling && 1 < _grounds.Length) {
			// The threshold is 1.7 piece widths behind the standard position; with width 10 and
			// standard 0, a piece at x -17 or less is moved.
			if (_grounds[0].transform.position.x <= _standardPosition + -(_widthOneGroundPiece + (_widthOneGroundPiece * 0.7f))) {
				var newPosition = _grounds[0].transform.position;
				newPosition.x = _grounds[_grounds.Length - 1].transform.position.x + _widthOneGroundPiece;

				_grounds[0].transform.position = newPosition;

				GameObject temp = null;
				for (int i = 0; i < _grounds.Length; i++) {
					if (_grounds.Length - 1 == i) {
						break;
					}

					if (0 == i) {
						temp = _grounds[i];
					}

					_grounds[i] = _grounds[i + 1];
				}

				_grounds[_grounds.Length - 1] = temp;
			}
		}
	}

	public void UpdateStandardPositionX(float value) {
		// Scrolling counts as active only after a call that changed the position; a repeated value
		// stops relocation.
		_isScrolling = (value != _standardPosition);

		_standardPosition = value;
	}
}
