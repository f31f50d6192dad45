/*
 * Estimates frames per second by counting Update calls and, once at least one real-time second has
 * passed, dividing the elapsed time by that count and inverting it, so FPS holds the last
 * estimate.
 */
using UnityEngine;

public class FPSCounter : MonoBehaviour
{
	private int _frameCount;

	private float _lastFrameTime;

	private float _fps;

	public float FPS => _fps;

	private void Start()
	{
		_frameCount = 0;
		_lastFrameTime = Time.realtimeSinceStartup;
		_fps = 0f;
	}

	private void Update()
	{
		float elapsed = Time.realtimeSinceStartup - _lastFrameTime;
		if (elapsed >= 1f)
		{
			float secondsPerFrame = elapsed / (float)_frameCount;
			_fps = 1f / secondsPerFrame;
			_frameCount = 0;
			_lastFrameTime = Time.realtimeSinceStartup;
		}
		_frameCount++;
	}
}
