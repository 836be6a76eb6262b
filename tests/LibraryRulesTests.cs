/*
 * Checks the shared helpers the scenes rely on: a keyed round-robin pool, culture-independent
 * number and clock formatting, same-day comparison, audio switches that survive an engine restart,
 * sound loading that keeps global clips across Init, a game-time timer and the window stack. Each
 * test drives GameTest's Engine and asserts only what a caller can observe. The audio tests treat
 * the player's first AudioSource as music and its second as sound.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class LibraryRulesTests : GameTest
{
	[Fact]
	public void PoolHandsValuesOutInTurnWrapsAndKeepsAReplacedValuesTurn()
	{
		var pool = new KpPool<int, string>();
		Assert.Null(pool.Next());
		pool.Add(1, "a");
		pool.Add(2, "b");
		pool.Add(3, "c");
		Assert.Equal("a", pool.Next());
		Assert.Equal("b", pool.Next());
		// Re-adding key 1 swaps its value in place instead of appending. The turn stays after "b",
		// so the next four draws give c, then wrap to A in key 1's slot, then b and c, and Count
		// stays 3.
		pool.Add(1, "A");
		Assert.Equal(new[] { "c", "A", "b", "c" }, new[] { pool.Next(), pool.Next(), pool.Next(), pool.Next() });
		Assert.Equal(3, pool.Count);
	}

	[Fact]
	public void NumbersGetCommasWhateverTheCultureAndSecondsReadAsAClock()
	{
		// German grouping would use periods, so the commas show that ToCommaString ignores the
		// current culture.
		InCulture("de-DE", () => {
			Assert.Equal("1,234,567", 1234567.ToCommaString());
			Assert.Equal("999", KpExtendedInteger.ToCommaString(999));
			Assert.Equal("-1,000", (-1000).ToCommaString());
		});
		// 599 s is 9 min 59 s and shows no hour field. 3725 s is 1 h 2 min 5 s, with the minutes
		// padded once hours show. Negative input floors to 0:00.
		Assert.Equal("9:59", KpExtendedInteger.ToTimeString(599));
		Assert.Equal("1:02:05", KpExtendedInteger.ToTimeString(3725));
		Assert.Equal("0:00", KpExtendedInteger.ToTimeString(-5));
	}

	[Fact]
	public void SameDayComparesTheDateNotTheTime()
	{
		var day = new DateTime(2016, 3, 1, 23, 59, 0);
		Assert.True(day.IsSameDay(new DateTime(2016, 3, 1, 0, 1, 0)));
		Assert.False(day.IsSameDay(day.AddMinutes(2)));
		Assert.False(day.IsSameDay(day.AddMonths(1)));
	}

	/// <summary>
	/// Reads the prefs file before Engine.Reset and writes it back after. The next Instance is then
	/// a new object that still finds the earlier saved settings.
	/// </summary>
	static void RestartKeepingSaves()
	{
		byte[] saves = File.ReadAllBytes(Engine.PrefsPath);
		Engine.Reset();
		File.WriteAllBytes(Engine.PrefsPath, saves);
	}

	[Fact]
	public void MusicAndSoundSettingsAreSavedAndObeyedByTheNextPlayer()
	{
		var clip = new AudioClip("clip");
		KpMusicPlayer first = KpMusicPlayer.Instance;
		Assert.True(first.MusicOn && first.SoundOn);
		first.MusicOn = false;
		first.SoundOn = false;

		RestartKeepingSaves();
		KpMusicPlayer player = KpMusicPlayer.Instance;
		AudioSource[] sources = player.gameObject.GetComponents<AudioSource>();
		Assert.NotSame(first, player);
		Assert.False(player.MusicOn || player.SoundOn);
		player.PlayMusic(clip, true);
		player.PlaySound(clip);
		CYDAREL.Sound.Play("sound");
		Assert.False(sources[0].isPlaying);
		Assert.Equal(0, sources[1].playCount);

		player.MusicOn = true;
		player.SoundOn = true;
		// Turning music on starts the clip that was requested while music was off.
		Assert.True(sources[0].isPlaying);
		player.PlaySound(clip);
		Assert.Same(clip, sources[1].lastPlayed);
		player.MusicOn = false;
		Assert.False(sources[0].isPlaying);
	}

	[Fact]
	public void SoundInitDropsSceneSoundsAndKeepsGlobalOnes()
	{
		var old = new Dictionary<string, AudioClip>();
		foreach (string path in new[] { "global", "scene", "promoted" })
			Engine.RegisterResource(path, old[path] = new AudioClip(path));
		CYDAREL.Sound.Load("global", true);
		CYDAREL.Sound.Load("scene", false);
		CYDAREL.Sound.Load("promoted", false);
		CYDAREL.Sound.Load("promoted", true);
		foreach (string path in old.Keys)
			Engine.RegisterResource(path, new AudioClip(path));

		CYDAREL.Sound.Init();
		AudioSource sound = KpMusicPlayer.Instance.gameObject.GetComponents<AudioSource>()[1];
		foreach (string path in old.Keys)
		{
			CYDAREL.Sound.Play(path);
			// Init drops the clip loaded only for the scene, so "scene" reloads the new clip.
			// "promoted", loaded again as global, keeps its cached clip just like "global".
			Assert.Equal(path != "scene", sound.lastPlayed == old[path]);
		}
	}

	[Fact]
	public void TimerFiresAfterItsGameTimeLoopsAndStops()
	{
		var timer = Add<KpTimer>(Scene, "Timer");
		Activate(Scene);
		int calls = 0;
		timer.CallMeAfter(1f, () => calls++);
		Engine.RunSeconds(0.9f);
		Assert.Equal(0, calls);
		Engine.RunSeconds(2f);
		Assert.Equal(1, calls);

		// This timer loops at a 1 s interval. Three seconds at zero time scale add no calls, then
		// 2.1 s at scale 1 add two.
		timer.CallMeAfter(1f, () => calls++, true);
		Time.timeScale = 0;
		Engine.RunSeconds(3f);
		Assert.Equal(1, calls);
		Time.timeScale = 1;
		Engine.RunSeconds(2.1f);
		Assert.Equal(3, calls);
		timer.Stop();
		Engine.RunSeconds(3f);
		Assert.Equal(3, calls);
	}

	[Fact]
	public void TheLastAddedWindowIsOnTopUntilRemovedOrDestroyed()
	{
		GameObject a = new GameObject("A"), b = new GameObject("B");
		var added = new List<GameObject>();
		var removed = new List<GameObject>();
		KpWindowOpenListener.OnAddWindow += added.Add;
		KpWindowOpenListener.OnRemoveWindow += removed.Add;
		Assert.Null(KpWindowOpenListener.GetOpenedWindow());
		KpWindowOpenListener.AddWindow(a);
		KpWindowOpenListener.AddWindow(b);
		Assert.Same(b, KpWindowOpenListener.GetOpenedWindow());
		// Adding a a second time and removing it once leaves no a, since destroying b then empties
		// the stack. The destruction raises no remove event.
		KpWindowOpenListener.AddWindow(a);
		KpWindowOpenListener.RemoveWindow(a);
		Assert.Same(b, KpWindowOpenListener.GetOpenedWindow());
		UnityEngine.Object.DestroyImmediate(b);
		Assert.Null(KpWindowOpenListener.GetOpenedWindow());
		Assert.Equal(new[] { a, b, a }, added);
		Assert.Equal(new[] { a }, removed);
	}
}
