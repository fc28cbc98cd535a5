/*
 * Sets Time.timeScale to the product of a base, a game-speed and a battle factor, and rewrites it
 * whenever one changes.
 */
using UnityEngine;

public class TimeScaleManager : SingletonLocal<TimeScaleManager> {
	private float battleTimeScale = 1.0f;
	private float gameSpeedScale = 1.0f;
	private float baseTimeScale = 1.0f;

	public void Start() {
		DontDestroyOnLoad(this);
	}

	public void Init() {
		UpdateTimeScale();
	}

	public void SetBattleTimeScale(float _scale) {
		battleTimeScale = _scale;
		UpdateTimeScale();
	}

	public float GetCurTimeScale() {
		return baseTimeScale * gameSpeedScale * battleTimeScale;
	}

	/// <summary>
	/// Cycles the speed step 1→2→3→1 (passing 3 gives 4, which wraps to 1) and returns the new
	/// step, which is also the multiplier.
	/// </summary>
	public int UpdateGameSpeed(int _speedStep) {
		int _curStep = _speedStep + 1;
		if (_curStep > 3) {
			_curStep = 1;
		}
		gameSpeedScale = _curStep;

		UpdateTimeScale();
		return _curStep;
	}

	public void UpdateTimeScale() {
		Time.timeScale = baseTimeScale * gameSpeedScale * battleTimeScale;
	}
}
