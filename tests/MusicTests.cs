/*
 * Checks the music player in a map scene. Play.Ride enters map 0, and Host.Find("Music") supplies
 * the AudioSource whose clip name and playing state are read along with the title overlay. Time is
 * advanced with wait commands. Songs are steered through the LastSongPlayed and MusicEnabled prefs
 * or by clicking MusicScript methods.
 */
using UnityEngine;
using Xunit;

public class MusicTests
{
	static AudioSource Source => Host.Find("Music").GetComponent<AudioSource>();

	[Fact]
	public void SongsFollowOneAnotherWithTheirTitles()
	{
		Play.Ride();
		Assert.Equal("Song1", Source.clip.name);
		Assert.True(Source.isPlaying);
		Assert.Equal("First Song - Band", Play.Text("MapToMenuPfb/DuringGameplay/MusicUI/MusicText"));
		Play.Run("wait 3");
		// The title overlay hides within 3 s while the song keeps playing.
		Assert.False(Play.Active("MapToMenuPfb/DuringGameplay/MusicUI"));

		// By 122 s the first song is over; 1.5 s later Song2 plays, its overlay shows again, and
		// index 1 is stored as the last song played.
		Play.Run("wait 119");
		Assert.False(Source.isPlaying);
		Play.Run("wait 1.5");
		Assert.Equal("Song2", Source.clip.name);
		Assert.True(Play.Active("MapToMenuPfb/DuringGameplay/MusicUI"));
		Assert.Equal(1, PlayerPrefs.GetInt("LastSongPlayed"));
	}

	[Fact]
	public void TheNextMapStartsAfterTheLastSongPlayedAndWraps()
	{
		// Setup runs before PlayMap, so a pref set here is read when the map starts; a stored
		// index of 2 expects Song1 next.
		Play.Ride(s => PlayerPrefs.SetInt("LastSongPlayed", 2));
		Assert.Equal("Song1", Source.clip.name);
	}

	[Fact]
	public void WithMusicOffNothingPlays()
	{
		Play.Ride(s => PlayerPrefs.SetInt("MusicEnabled", 0));
		Assert.False(Source.isPlaying);
		Assert.False(Host.Find("MapToMenuPfb/DuringGameplay/MusicUI").activeSelf);
	}

	[Fact]
	public void TheMusicButtons()
	{
		Play.Ride();
		Play.Run("click Music MusicScript.PlayNextSong 1");
		Assert.Equal("Song2", Source.clip.name);
		// Two backward steps from Song2 expect Song1 again, with its title restored on the
		// overlay.
		Play.Run("click Music MusicScript.PlayNextSong -1", "click Music MusicScript.PlayNextSong -1");
		Assert.Equal("Song1", Source.clip.name);
		Assert.Equal("First Song - Band", Play.Text("MapToMenuPfb/DuringGameplay/MusicUI/MusicText"));

		Play.Run("click Music MusicScript.PlayRandomSong");
		Assert.True(Source.isPlaying);
		Assert.True(Play.Active("MapToMenuPfb/DuringGameplay/MusicUI"));

		// After StopMusic, 200 s pass without a song starting or the overlay showing.
		Play.Run("click Music MusicScript.StopMusic", "wait 200");
		Assert.False(Source.isPlaying);
		Assert.False(Play.Active("MapToMenuPfb/DuringGameplay/MusicUI"));
	}
}
