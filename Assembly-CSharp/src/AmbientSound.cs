/*
 * Plays the clip from a random offset, fades the view in from black, and ramps the volume up over
 * fadeintime seconds.
 */
using UnityEngine;

public class AmbientSound : MonoBehaviour
{
	private AudioSource s;
	public float fadeintime;

	private float t;
	public bool fadeblack;
	void Start()
	{
		AudioListener.volume = 1;
		s = GetComponent<AudioSource>();
		s.time = Random.Range(0f, s.clip.length);
		if (fadeintime > 0)
			t=0;
		vol = s.volume;

		Valve.VR.SteamVR_Fade.Start(Color.black, 0);
		Valve.VR.SteamVR_Fade.Start(Color.clear, 7);
	}
	private float vol;
	void Update()
	{
		{
			if (fadeintime > 0)
				if (t < 1)
				{
					// With fadeintime 4, t reaches 1, and so full volume, after about four
					// seconds.
					t += Time.deltaTime / fadeintime;
					s.volume = t*vol;
				}
		}
	}
}
