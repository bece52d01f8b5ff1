/*
 * Pulses the dot images' alpha in turn as a waiting animation: the clock loops every half second
 * per dot, and each dot runs a one-second fade in and out, starting 0.5 s after the previous one.
 */
using UnityEngine.UI;

public class WaitDots : UnityEngine.MonoBehaviour
{
	public UnityEngine.RectTransform[] dots;
	private UnityEngine.UI.Image[] dot_imgs;
	private float tm_mx;
	private float tm_blink_len = 1;
	private float tm;

	// Use this for initialization
	void Start ()
	{
		tm_mx = dots.Length / 2f;
		dot_imgs = new UnityEngine.UI.Image[dots.Length];
		for (int i = 0; i < dots.Length; i ++)
		{
			dot_imgs[i] = dots[i].GetComponent<UnityEngine.UI.Image> ();
		}
	}

	float TimeToVal (float tm, float _start)
	{
		float val = 0;

		if (tm < _start) tm += tm_mx;

		if (tm < _start + tm_blink_len)
		{
			float val2 = (tm-_start)/tm_blink_len;
			// Triangle curve: 0.25 s into a blink gives 1 - |0.5 - 1| = 0.5.
			val = 1-UnityEngine.Mathf.Abs(val2*2-1);
		}

		return val;
	}

	// Update is called once per frame
	void Update ()
	{
		tm += UnityEngine.Time.deltaTime;
		if (tm >= tm_mx) tm -= tm_mx;
		for (int i = 0; i < dots.Length; i ++)
		{
			dot_imgs[i].color = new UnityEngine.Color (1,1,1, TimeToVal(tm,i*0.5f));
		}
	}
}
