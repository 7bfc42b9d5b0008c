/*
 * Fades the attached Light from the intensity it had at Awake toward finalIntensity over duration
 * seconds of unscaled time. While delay is positive the light stays switched off, and it turns
 * back on once the delay runs out.
 */
using UnityEngine;

[RequireComponent (typeof (Light))]
public class CFX_LightIntensityFade : MonoBehaviour {
	public float delay = 0;
	public float duration = 1.0f;
	public float finalIntensity = 0;
	
	float baseIntensity;
	float lifetime = 0;
	
	Light targetLight;
	
	void Awake () {
		targetLight = this.GetComponent<Light>();
		
		if(null == targetLight){
			this.enabled = false;
		}
		
		baseIntensity = targetLight.intensity;
	}
	
	void Start () {
		if(delay>0){
			targetLight.enabled = false;
		}
	}
	
	void OnEnable () {
		targetLight.intensity = baseIntensity;
		lifetime = 0;
	}

	void Update () {
		if(delay>0){
			delay -= Time.unscaledDeltaTime;
			if(delay<=0){
				targetLight.enabled = true;
			}
			return;
		}
		
		
		// The fraction drives the lerp. For example, duration 2 and lifetime 0.5 gives 0.25 of the
		// way. Writes stop once lifetime reaches duration.
		if(lifetime/duration<1.0f){
			targetLight.intensity = Mathf.Lerp(baseIntensity, finalIntensity, lifetime/duration);
			lifetime += Time.unscaledDeltaTime;
		}
	}
}
