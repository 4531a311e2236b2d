/*
 * Checks the menu scene through the host's taps, keys and simulated time. It covers page
 * navigation and the back button, the escape key, the pause and resume output, the sound and
 * vibrate settings kept in a data folder across runs, the store's loader timeout, and Facebook
 * sign-in, invite and sign-out. Each test starts a new run with Run.ToMenu. A sign-in takes its
 * user from the HAM_FB_USER variable and fails without it.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>The menu scene's pages, settings, store and Facebook, through the host's taps.</summary>
public class MenuTests
{
	[Fact]
	public void EnterPlayAndEscapeOnlyQuitsFromTheMainMenu()
	{
		Run.ToMenu();
		Assert.True(Run.Shown("Game/Login"));
		Run.Tap("EnterButton", "PlayButton");
		Assert.True(Run.Shown("Game/GameSelect") && Run.Shown("BackButton"));
		Assert.False(Run.Shown("Game/Menu"));
		// Escape on a page other than the main menu must not request a quit.
		Host.Execute("key escape");
		Assert.False(Engine.QuitRequested);
		Run.Tap("BackButton");
		Assert.True(Run.Shown("Game/Menu"));
		// Pausing and resuming print the session end and start lines.
		Assert.Contains("[flurry] session end", Run.Printed(() => Host.Execute("pause")));
		Assert.Contains("[flurry] session start", Run.Printed(() => Host.Execute("resume")));
		Host.Execute("key escape");
		Assert.True(Engine.QuitRequested);
	}

	[Theory]
	[InlineData("PlayButton", "Game/GameSelect")]
	[InlineData("SettingsButton", "Game/Settings")]
	[InlineData("StatisticsButton", "Game/Statistics")]
	[InlineData("StoreButton", "Game/Store")]
	[InlineData("HAMFriendsButton", "Game/HAMFriends")]
	public void BackFromAMenuPageReturnsToTheMainMenu(string button, string page)
	{
		Run.ToMenu();
		Run.Tap("EnterButton", button);
		Assert.True(Run.Shown(page) && Run.Shown("BackButton"));
		Run.Tap("BackButton");
		// Half a second lets the page fade finish, leaving the menu background fully shown and the
		// pages background hidden.
		Engine.Run(0.5f);
		Assert.False(Run.Shown(page) || Run.Shown("BackButton"));
		Assert.True(Run.Shown("Game/Menu"));
		Assert.Equal(1f, Host.Find("Backgrounds/MenuBackground").GetComponent<UISprite>().alpha);
		Assert.Equal(0f, Host.Find("Backgrounds/PagesBackground").GetComponent<UISprite>().alpha);
	}

	[Fact]
	public void BackFromPracticeReturnsToGameSelect()
	{
		Run.ToMenu();
		Run.Tap("EnterButton", "PlayButton", "PracticeButton");
		Assert.True(Run.Shown("Game/PracticeMode"));
		Run.Tap("BackButton");
		Assert.False(Run.Shown("Game/PracticeMode"));
		Assert.True(Run.Shown("Game/GameSelect"));
	}

	[Fact]
	public void SoundAndVibrateTogglesAreKeptAndMusicFollowsTheSoundSetting()
	{
		// Both runs use the same data folder, so the toggles must survive Host.Stop.
		string data = Run.NewFolder();
		Run.ToMenu(data);
		AudioSource music = Host.Find("Music").audio;
		Assert.True(music.isPlaying);
		Run.Tap("EnterButton", "SoundButton", "VibrateButton");
		Assert.False(music.isPlaying);
		Assert.Equal("soundoff", Host.Find("Game/Menu/SoundButton/Sprite").GetComponent<UISprite>().spriteName);
		Host.Stop();

		Run.ToMenu(data);
		Assert.False(Host.Find("Music").audio.isPlaying);
		Assert.Equal("soundoff", Host.Find("Game/Menu/SoundButton/Sprite").GetComponent<UISprite>().spriteName);
		Assert.Equal("vibrate-off", Host.Find("Game/Menu/VibrateButton/Icon").GetComponent<UISprite>().spriteName);
		// Turning vibrate back on prints a vibrate line, and turning sound back on restarts the
		// music.
		Assert.Contains("[vibrate]", Run.Printed(() => Run.Tap("EnterButton", "SoundButton", "VibrateButton")));
		Assert.True(Host.Find("Music").audio.isPlaying);
		Assert.Equal("sound", Host.Find("Game/Menu/SoundButton/Sprite").GetComponent<UISprite>().spriteName);
		Assert.Equal("vibrate-on", Host.Find("Game/Menu/VibrateButton/Icon").GetComponent<UISprite>().spriteName);
	}

	[Fact]
	public void TheStoreTurnsTheLoaderOnAndWarnsAfterTenSeconds()
	{
		Run.ToMenu();
		Run.Tap("EnterButton", "StoreButton");
		Assert.True(Run.Shown("Loader/LoaderParent"));
		// The warning is not up at 9.5 seconds but is up by 10.5.
		Engine.Run(9.5f);
		Assert.False(Run.Shown("Loader/ConnectionProblem"));
		Engine.Run(1f);
		Assert.True(Run.Shown("Loader/ConnectionProblem"));
		LoaderController.TurnOffLoader(Host.Find("Game"));
		Assert.False(Run.Shown("Loader/LoaderParent") || Run.Shown("Loader/ConnectionProblem"));
	}

	[Fact]
	public void SignInShowsTheProfileInviteSendsAndSignOutRestoresTheSignInButton()
	{
		Run.ToMenu();
		Environment.SetEnvironmentVariable("HAM_FB_USER", "1001,Sara");
		// The variable is cleared in finally so later runs in this process start signed out.
		try { Run.Tap("EnterButton", "FacebookSignin"); }
		finally { Environment.SetEnvironmentVariable("HAM_FB_USER", null); }
		Engine.Run(0.1f); // the Graph answers for the name and the picture
		Assert.Equal("Sara", GameStateManager.Username);
		Assert.Equal("Sara", Host.Find("ProfileName").GetComponent<UILabel>().text);
		// The profile texture is named after the Facebook id and is the same object as
		// GameStateManager.UserTexture.
		Assert.Equal("1001", Host.Find("Game/Menu/Profile").GetComponent<UITexture>().mainTexture.name);
		Assert.Same(GameStateManager.UserTexture, Host.Find("Game/Menu/Profile").GetComponent<UITexture>().mainTexture);
		Assert.True(Run.Shown("FacebookLogOut") && Run.Shown("ProfileName"));
		Assert.False(Run.Shown("Game/Menu/FacebookSignin"));

		// Signed in, the friends button sends a request instead of showing the sign-in prompt.
		Assert.Contains("Request sent", Run.Printed(() => Run.Tap("FriendsButton")));
		Assert.False(Run.Shown("Game/MultiplayerMessageCenter"));

		Run.Tap("FacebookLogOut");
		Assert.True(Run.Shown("Game/FacebookLogOutMessage"));
		// Confirming sign-out brings back the sign-in button and, after a second, clears the
		// profile texture.
		Run.Tap("ConfirmButton");
		Engine.Run(1);
		Assert.False(FB.IsLoggedIn || Run.Shown("Game/FacebookLogOutMessage") || Run.Shown("ProfileName"));
		Assert.True(Run.Shown("Game/Menu/FacebookSignin"));
		Assert.Null(Host.Find("Game/Menu/Profile").GetComponent<UITexture>().mainTexture);
	}

	[Fact]
	public void AFailedSignInLeavesTheMenuSignedOutAndFriendsAsksToSignIn()
	{
		Run.ToMenu();
		Run.Tap("EnterButton", "FacebookSignin");
		Assert.False(FB.IsLoggedIn);
		Assert.True(Run.Shown("Game/Menu/FacebookSignin"));
		Assert.False(Run.Shown("Game/Menu/Profile/FacebookLogOut"));
		Assert.DoesNotContain("app request sent", Run.Printed(() => Run.Tap("FriendsButton")));
		Assert.True(Run.Shown("Game/MultiplayerMessageCenter"));
	}
}
