/*
 * Pulses the alpha of a sprite, or otherwise of a CanvasGroup, between MinAlpha and MaxAlpha,
 * reversing direction every CycleTime seconds. Start either begins at a random alpha heading up or
 * begins at MaxAlpha heading down. Update then steps alpha using unscaled time, so the pulse
 * continues while the game is paused.
 */
using UnityEngine;

public class AlphaBlinker : MonoBehaviour
{
	private static System.Random Rand = new System.Random();
	public bool randomStartAlpha = false;
	public float MinAlpha = 0.2f;
	public float MaxAlpha = 1f;
	public float CycleTime = 4f;

	private float _curDir = 1;
	Color _startColor;
	SpriteRenderer _spriteRenderer;
	CanvasGroup _canvasGroup;
	float _curTime;
	float _curAlpha;
	float _curAlphaDelta;

	void Start()
	{
		_spriteRenderer = GetComponent<SpriteRenderer>();
		_canvasGroup = GetComponent<CanvasGroup>();
		if(_spriteRenderer != null) _startColor = _spriteRenderer.color;
		if(randomStartAlpha)
		{
			var startAlpha = (float) Rand.NextDouble()*MaxAlpha;
			startAlpha = Mathf.Max(startAlpha, MinAlpha);
			UpdateStartColor(startAlpha);
			// Time left until MaxAlpha: for example, Min 0.2, Max 1, CycleTime 4 and a start of
			// 0.6 give 2 seconds at 0.2 per second.
			var startTime = (MaxAlpha -  startAlpha) / (MaxAlpha - MinAlpha) * CycleTime;
			_curAlpha = startAlpha;
			_curDir = 1;
			_curTime = startTime;
			_curAlphaDelta = (MaxAlpha - MinAlpha) / CycleTime;
		} 
		else
		{
			StartAlphaCycle();	
		}
	}

    private void UpdateStartColor(float alpha)
    {
        _startColor.a = alpha;
		// A SpriteRenderer takes precedence; a CanvasGroup receives only the alpha.
		if(_spriteRenderer != null)
		{
			_spriteRenderer.color = _startColor;
		}
		else if(_canvasGroup != null)
		{
			_canvasGroup.alpha = _startColor.a;
		}
    }

    private void OnAlphaUpdate(float alpha)
	{
		UpdateStartColor(alpha);
	}

	private void StartAlphaCycle()
	{
		randomStartAlpha = false;
		_curAlpha = MaxAlpha;
		_curTime = CycleTime;
		_curDir = -1;
		_curAlphaDelta = (MaxAlpha - MinAlpha) / CycleTime;
	}

	void Update()
	{
		_curTime -= Time.unscaledDeltaTime;
		if(_curTime <= 0)
		{
			_curTime = CycleTime;
			_curDir = _curDir == 1 ? -1 : 1;
		}
		_curAlpha += _curDir * _curAlphaDelta * Time.unscaledDeltaTime;
		_curAlpha = Mathf.Clamp(_curAlpha, MinAlpha, MaxAlpha);
		OnAlphaUpdate(_curAlpha);
	}
}
