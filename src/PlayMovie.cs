using UnityEngine;

public class PlayMovie : MonoBehaviour {
	
	MovieTexture _mt = null;
	
	public AudioSource audioSource;
	
	float _playTimer=0;
	int _SkipCount = 0;

	// Use this for initialization
	void Start () {
	 
		_mt = renderer.material.mainTexture as MovieTexture;
		
		// If the material has no MovieTexture, go straight to the menu.
		if(_mt==null)
		{
			LevelProgression.Instance.loadMenu();
			return;
		}
		
		// Stop before Play rewinds the movie to its start.
		_mt.Stop();
		_mt.Play();
		
		_playTimer = 0;
	}
	
	// Update is called once per frame
	void Update () {
	 
		if(_mt==null)
		{
			return;
		}
		
		_playTimer += Time.deltaTime;

		// Sync our video to our audio (separate to play AAC sound across devices)
		if(audioSource!=null)
		{
			if(_mt.isPlaying==true)
			{
				if(audioSource.isPlaying==false)
				{
					audioSource.Play();
				}
			}
		}
		
		// Scales the quad to fill the orthographic view with the movie's aspect. For example,
		// orthographic size 5 gives w = 1.
		float w = Camera.main.orthographicSize / 5.0f;
		
		transform.localScale = new Vector3(Camera.main.aspect*w, 1, (float)_mt.height / _mt.width * Camera.main.aspect * w);
		
		if((_mt.isPlaying==false) || Input.anyKeyDown)
		{
			_SkipCount++;
			
			// A single key press counts on one frame only, so skipping needs two presses. The
			// count is never reset.
			if(_SkipCount >= 2)
			{
				// Just to be safe...
				PauseVideo();
				
				LevelProgression.Instance.loadMenu();
			}
		}
	}
	
	void PauseVideo()
	{
		if(audioSource!=null)
		{
			audioSource.Pause();
		}
		
		_mt.Pause();
	}
}
