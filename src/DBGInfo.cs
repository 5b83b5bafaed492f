using UnityEngine;

public class DBGInfo : MonoBehaviour {
	GUIText	_text;
	float 	_dt;
	uint	_framesCount;
	
	// Use this for initialization
	void Awake() {
		_text = gameObject.AddComponent<GUIText>();
		_text.anchor = TextAnchor.LowerLeft;
	}
	
	// Update is called once per frame
	void Update() {		
		_dt += Time.deltaTime;
		_framesCount ++;
		
		// Ten frames are averaged before the text changes, so the readout does not flicker every
		// frame.
		if(_framesCount < 10) {
			return;
		}
		
		// For example, 10 frames taking 0.2 s give T: 0.020 and FPS: 50.0.
		_text.text = string.Format("T: {0:0.000}\nFPS: {1:0.0}", _dt / _framesCount, _framesCount / _dt);
		
		_dt = 0;
		_framesCount = 0;	
	}	
}
