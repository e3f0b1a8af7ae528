/*
 * Plays AllSongs in order, showing each song's text in MusicUI for three seconds. Start resumes
 * after the song saved in PlayerPrefs; Update advances once SwitchSongAt passes, and StopMusic
 * sets it to zero to stop advancing.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MusicScript : MonoBehaviour {

	public AudioClip[] AllSongs = new AudioClip[3];
	public string[] SongTexts = new string[3];
	public GameObject MusicUI;
	public Text MusicText;

	int SongPlaying;

	float SwitchSongAt;

	IEnumerator coroutine;

	// Use this for initialization
	void Start () 
	{
		// GetInt returns 0 for a missing key, so music stays off until MusicEnabled is set
		// nonzero.
		if ( PlayerPrefs.GetInt("MusicEnabled") == 0  )
			return;

		// The default of -1 plus the step of 1 in PlayNextSong starts a first run at song 0.
		SongPlaying = PlayerPrefs.GetInt ("LastSongPlayed", -1);

		PlayNextSong(1);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if ( SwitchSongAt > 0 && Time.time > SwitchSongAt )
		{
			PlayNextSong (1);
		}

	}

	public void PlayNextSong ( int dir )
	{
		SongPlaying += dir;

		if ( SongPlaying >= AllSongs.Length ) 
			SongPlaying = 0;

		if ( SongPlaying < 0 )
			SongPlaying = 0;

		// Adds a three-second gap after the clip: a 120-second clip started at time 10 switches at
		// 133.
		SwitchSongAt = Time.time + 3 + AllSongs[SongPlaying].length;

		PlayerPrefs.SetInt("LastSongPlayed", SongPlaying);

		GetComponent<AudioSource>().clip = AllSongs[SongPlaying];
		GetComponent<AudioSource>().Play ();

		MusicText.text = SongTexts[SongPlaying];

		MusicUI.SetActive (true);

		// Stopping the earlier hide timer keeps it from hiding the new song's text too soon.
		if ( coroutine != null )
			StopCoroutine(coroutine);

		coroutine = DisableMusicUI();

		StartCoroutine( coroutine );
	}

	public void PlayRandomSong ()
	{
		SongPlaying = UnityEngine.Random.Range ( 0, AllSongs.Length );

		SwitchSongAt = Time.time + 3 + AllSongs[SongPlaying].length;

		GetComponent<AudioSource>().clip = AllSongs[SongPlaying];
		GetComponent<AudioSource>().Play ();

		MusicText.text = SongTexts[SongPlaying];

		MusicUI.SetActive (true);

		if ( coroutine != null )
			StopCoroutine(coroutine);
		
		coroutine = DisableMusicUI();
		
		StartCoroutine( coroutine );
	}	

	public void StopMusic ()
	{
		SwitchSongAt = 0;
		
		GetComponent<AudioSource>().Stop();
		
		MusicUI.SetActive (false);
	}

	IEnumerator DisableMusicUI ()
	{
		yield return new WaitForSeconds(3);

		MusicUI.SetActive (false);
	}

}
