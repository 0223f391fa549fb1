/*
 * Tests for the console-manager layer: a test builds a root and the managers it needs through the
 * base-class helpers, then steps the Unity host so they initialise. It then drives sign-in,
 * storage, startup or the default modules, and checks callbacks, manager state and files under
 * m_DataPath. Callback results go into nullable locals, so a callback that never ran (null) can be
 * told apart from one that reported false. Managers are created after CreateRoot and before the
 * first Step. Static callbacks on AchievementsManager and ConsoleStartup outlive a test instance,
 * so Dispose clears them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JALVIBEX.ConsoleManagers;
using JALVIBEX.ConsoleManagers.Achievements;
using JALVIBEX.ConsoleManagers.DLC;
using JALVIBEX.ConsoleManagers.GamePresence;
using JALVIBEX.ConsoleManagers.GOGConsoleRoot;
using JALVIBEX.ConsoleManagers.MPSession;
using JALVIBEX.ConsoleManagers.Permissions;
using JALVIBEX.ConsoleManagers.ProfanityFilter;
using JALVIBEX.ConsoleManagers.Storage;
using JALVIBEX.ConsoleManagers.User;
using JALVIBEX.ConsoleManagers.UserProfileDisplay;
using JALVIBEX.ConsoleManagers.Utilities;
using JALVIBEX.ConsoleManagers.VoiceChat;
using Doozy.Engine.Nody;
using MoreMountains.CorgiEngine;
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlatformTests : GameTestBase
{
	public override void Dispose()
	{
		// These delegates are static, so a handler left here would keep a finished test's locals
		// alive and could fire during the next test.
		AchievementsManager.OnAchievementCompleted = null;
		AchievementsManager.OnAchievementProgressed = null;
		ConsoleStartup.OnStartupComplete = null;
		ConsoleStartup.OnLoadError = null;
		base.Dispose();
	}

	/// <summary>
	/// Waits on the host until the sign-in callback runs. Assert.True on a bool? fails both when
	/// the wait ends with result still null and when the callback reports false.
	/// </summary>
	private static IConsoleUser SignIn(ConsoleUserManager a_Users, int a_Joystick)
	{
		bool? result = null;
		IConsoleUser user = null;
		a_Users.SignInPrimaryUser((ok, u) => { result = ok; user = u; }, a_Joystick);
		UnityHost.RunUntil(() => result != null, 30);
		Assert.True(result);
		return user;
	}

	[Fact]
	public void SignIn_InEditor_SignsInPrimaryUserAndSignOutIsRaised()
	{
		UnityHost.IsEditor = true;
		CreateRoot();
		ConsoleUserManager users = Create<ConsoleUserManager>();
		// Stepping before subscribing lets the managers finish initialising through the root, so
		// the handlers below only see the sign-in this test starts.
		UnityHost.Step();
		IConsoleUser raisedIn = null;
		IConsoleUser[] raisedOut = null;
		users.OnConsoleUserSignedIn += u => raisedIn = u;
		users.OnConsoleUsersSignedOut += u => raisedOut = u;

		// With IsEditor set, the user is a dummy whose unique ID ends in the joystick index, so
		// joystick 2 gives "Dummy_2".
		IConsoleUser user = SignIn(users, 2);

		Assert.Equal("Dummy_2", user.UserUniqueID);
		Assert.Same(user, raisedIn);
		Assert.Same(user, users.PrimaryUser);

		// Signing out raises OnConsoleUsersSignedOut with an array; Single() also checks that it
		// holds exactly this one user.
		users.ConsoleUserSignedOut(user);

		Assert.Same(user, raisedOut.Single());
		Assert.Null(users.PrimaryUser);
		Assert.Empty(users.AllUsers);
	}

	[Fact]
	public void SignIn_OnGOGBuildWithoutGalaxy_FallsBackToDummyUser()
	{
		// IsEditor is left unset, so sign-in goes through the GOG root. With no Galaxy sign-in,
		// the user manager falls back to a DummyUser keyed by joystick 0.
		CreateRoot();
		ConsoleUserManager users = Create<ConsoleUserManager>();
		UnityHost.Step();

		IConsoleUser user = SignIn(users, 0);

		Assert.True(GOGRootConsoleManager.IsInitialised);
		Assert.False(GOGConsoleUserModule.IsGOGSignedIn);
		Assert.IsType<DummyUser>(user);
		Assert.Equal("Dummy_0", user.UserUniqueID);
	}

	[Fact]
	public void SignOutButton_OnTheTitle_SignsOutAndReturnsToPressToStart()
	{
		const int SignOutAction = 60;
		UnityHost.IsEditor = true;
		// Registers action 60 under the "Default" map, so that pressing it on player 0 reaches the
		// profile set's sign-out handling.
		ReInput.mapping.StandInActions["Default"] = new List<InputAction> { new InputAction { id = SignOutAction, name = "SignOut" } };
		GraphController graph = null;
		GameObject profile = null;
		Text userName = null;
		// Build creates the whole group together. SetField fills the private references that
		// UIController and UserProfileSet would otherwise get from the scene.
		UnityHost.Build(() =>
		{
			CreateRoot();
			Create<ConsoleUserManager>();
			Create<GameManager>();
			Create<PlayerLoginInfoManager>();
			SetField(Create<UIController>(), "_graphControler", graph = Create<GraphController>());
			UserProfileSet profileSet = Create<UserProfileSet>();
			SetField(profileSet, "m_userProfileGrp", profile = new GameObject("Profile"));
			SetField(profileSet, "m_userProfileImage", Create<RawImage>());
			SetField(profileSet, "m_userProfileNameText", userName = Create<Text>());
			SetField(profileSet, "m_signoutText", Create<Text>());
			SetField(profileSet, "m_signoutButtonIcon", Create<Image>());
		});
		UnityHost.Step();
		PlayerLoginInfoManager login = PlayerLoginInfoManager.Instance;
		// AttemptAutoSignIn only reports that sign-in was started; the signed-in state arrives
		// later, hence the wait.
		Assert.True(login.AttemptAutoSignIn(0));
		Assert.True(UnityHost.RunUntil(() => login.IsUserSignedIn, 30));
		UserProfileSet.SetVisible(true);
		Assert.True(profile.activeSelf);
		Assert.Equal("Dummy User", userName.text);

		// One Step is enough for the press to sign the user out, switch the graph node and hide
		// the profile group.
		ReInput.players.GetPlayer(0).StandInPressButton(SignOutAction);
		UnityHost.Step();

		Assert.False(login.IsUserSignedIn);
		Assert.Equal("OpenPressToStart", graph.ActiveNodeName);
		Assert.False(profile.activeSelf);
		// right after a switch, the press-to-start screen does not sign in by itself
		Assert.False(login.AttemptAutoSignIn(0));
	}

	[Fact]
	public void Storage_InEditor_FileRoundTripsUnderPersistentDataPath()
	{
		UnityHost.IsEditor = true;
		CreateRoot();
		Create<ConsoleUserManager>();
		StorageManager storage = Create<StorageManager>();
		UnityHost.Step();
		byte[] data = { 1, 2, 3, 250 };

		bool? saved = null;
		// Save and load run back to back with no Step in between. The asserts after them show that
		// both callbacks have already run in the editor path.
		storage.SaveFile("Slot1", data, ok => saved = ok);
		bool? loaded = null;
		byte[] read = null;
		storage.LoadFile("Slot1", (ok, bytes) => { loaded = ok; read = bytes; });

		Assert.True(saved);
		// The save name becomes Saves/Synced/<name>.bffs under the persistent data path.
		Assert.True(File.Exists(Path.Combine(m_DataPath, "Saves", "Synced", "Slot1.bffs")));
		Assert.True(loaded);
		Assert.Equal(data, read);
	}

	[Fact]
	public void Storage_PlayerPrefsBlob_RoundTripsThroughConsolePlayerPrefs()
	{
		UnityHost.IsEditor = true;
		CreateRoot();
		ConsoleUserManager users = Create<ConsoleUserManager>();
		StorageManager storage = Create<StorageManager>();
		UnityHost.Step();
		SignIn(users, 0);
		ConsolePlayerPrefs.SetString("PlayerName", "Kiko");

		bool? saved = null;
		storage.SavePlayerPrefs(ok => saved = ok);
		// Clearing the prefs between save and load shows that the value comes back from the saved
		// blob, not from memory.
		ConsolePlayerPrefs.DeleteAll();
		bool? loaded = null;
		storage.LoadPlayerPrefs(ok => loaded = ok);

		Assert.True(saved);
		Assert.True(loaded);
		Assert.Equal("Kiko", ConsolePlayerPrefs.GetString("PlayerName"));
	}

	[Fact]
	public void Storage_InvalidSaveName_FailsThroughCallback()
	{
		UnityHost.IsEditor = true;
		CreateRoot();
		Create<ConsoleUserManager>();
		StorageManager storage = Create<StorageManager>();
		UnityHost.Step();

		bool? saved = null;
		// A name with a path separator ("../Slot1") and one with a colon ("Slot:1") are both
		// rejected through the callback, and no Saves folder is created.
		storage.SaveFile("../Slot1", new byte[] { 1 }, ok => saved = ok);
		bool? loaded = null;
		storage.LoadFile("Slot:1", (ok, bytes) => loaded = ok);

		Assert.False(saved);
		Assert.False(loaded);
		Assert.False(Directory.Exists(Path.Combine(m_DataPath, "Saves")));
	}

	[Fact]
	public void Storage_OnUnityPrefsPlatform_ReportsSuccessWithoutWriting()
	{
		RootConsoleManager root = CreateRoot();
		// Listing LinuxPlayer makes StorageManager defer to Unity PlayerPrefs. It then reports
		// success for both calls without touching the file system.
		root.ConsoleManagerConfig.m_PlatformsToUseUnityPlayerPrefsOn.Add(RuntimePlatform.LinuxPlayer);
		Create<ConsoleUserManager>();
		StorageManager storage = Create<StorageManager>();
		UnityHost.Step();

		bool? saved = null;
		storage.SaveFile("Slot1", new byte[] { 1 }, ok => saved = ok);
		bool? loaded = null;
		// Starts non-null so that Assert.Null proves the callback really passed null bytes.
		byte[] read = new byte[0];
		storage.LoadFile("Slot1", (ok, bytes) => { loaded = ok; read = bytes; });

		Assert.True(saved);
		Assert.True(loaded);
		Assert.Null(read);
		Assert.False(Directory.Exists(Path.Combine(m_DataPath, "Saves")));
	}

	[Fact]
	public void OtherManagers_InitialiseThroughRootAndAnswerThroughDefaultModules()
	{
		CreateRoot();
		Create<ConsoleUserManager>();
		Create<GamePresenceManager>();
		MultiplayerSessionManager sessions = Create<MultiplayerSessionManager>();
		PermissionsManager permissions = Create<PermissionsManager>();
		ProfanityFilterManager profanity = Create<ProfanityFilterManager>();
		VoiceChatManager voice = Create<VoiceChatManager>();
		UserProfileDisplayManager profiles = Create<UserProfileDisplayManager>();
		Create<ConsoleVirtualKeyboardManager>();
		// One Step initialises every manager created above through the root.
		UnityHost.Step();

		bool? permitted = null;
		permissions.CheckForPermission(PermissionsManager.PermissionType.VOICE_CHAT, "talk to friends", r => permitted = r);
		string echoed = null;
		bool? wasFiltered = null, fullyFiltered = null;
		profanity.DetectProfanityAsync("hello there", (w, f, s, c) => { wasFiltered = w; fullyFiltered = f; echoed = s; });
		MultiplayerSessionErrorStatus? status = null;
		IMultiplayerSession session = null;
		// The default session module answers at once with SUCCESS and a session whose ID is
		// "EditorSession".
		sessions.CreateNewMultiplayerSession(null, MultiplayerSessionVisibility.Private, "s1", 2, new List<KeyValuePair<string, string>>(), (st, se) => { status = st; session = se; });
		bool voiceStarted = false;
		voice.StartVoiceChat(() => voiceStarted = true);
		bool? icon = null;
		profiles.GetUserIconAsync(null, "someone", ConsoleUserManager.UserIconSize.Medium, (ok, tex) => icon = ok);
		ConsoleVirtualKeyboardManager.Instance.ShowVirtualKeyboard("", "Name", "Enter a name");
		// Only the permission and profanity answers are waited on; the other calls are expected to
		// have answered already.
		UnityHost.RunUntil(() => permitted != null && echoed != null, 10);

		Assert.True(permitted);
		Assert.False(wasFiltered);
		Assert.False(fullyFiltered);
		Assert.Equal("hello there", echoed);
		Assert.Equal(MultiplayerSessionErrorStatus.SUCCESS, status);
		Assert.Equal("EditorSession", session.SessionID);
		Assert.True(voiceStarted);
		Assert.False(voice.IsVoiceChatPossible());
		Assert.False(icon);
		Assert.False(ConsoleVirtualKeyboardManager.Instance.IsKeyboardActive);
	}

	[Fact]
	public void Dlc_WithoutModule_NothingIsOwned()
	{
		CreateRoot();
		Create<ConsoleUserManager>();
		DLCManager dlc = Create<DLCManager>();
		UnityHost.Step();

		bool[] owned = null;
		// With no DLC module, the result holds one false per DLCItem passed in.
		dlc.DoesOwnDLC(null, new[] { new DLCItem("xbox", "ps4", 1u, "switch") }, (o, items) => owned = o);

		Assert.Equal(new[] { false }, owned);
	}

	[Fact]
	public void ConsoleStartup_RunsThroughToStartupComplete()
	{
		RootConsoleManager root = CreateRoot();
		// Turning off press-to-start and automatic saving lets startup run straight to
		// OnStartupComplete without input.
		root.ConsoleManagerConfig.m_HasPressToStart = false;
		root.ConsoleManagerConfig.m_AutomaticallySavePlayerPrefs = false;
		Create<ConsoleUserManager>();
		Create<StorageManager>();
		Create<ConsoleStartup>();
		bool complete = false;
		ConsoleStartup.OnStartupComplete = () => complete = true;

		UnityHost.RunUntil(() => complete, 30);

		Assert.True(complete);
		// Startup stores an Initialization flag and writes the prefs blob to Save/PlayerPrefs, not
		// to the Saves folder used by SaveFile.
		Assert.Equal(1, ConsolePlayerPrefs.GetInt("Initialization"));
		Assert.True(File.Exists(Path.Combine(m_DataPath, "Save", "PlayerPrefs")));
	}

	[Fact]
	public void ConsoleStartup_DamagedPrefsBlob_FailsTheLoad()
	{
		RootConsoleManager root = CreateRoot();
		root.ConsoleManagerConfig.m_HasPressToStart = false;
		root.ConsoleManagerConfig.m_AutomaticallySavePlayerPrefs = false;
		Directory.CreateDirectory(Path.Combine(m_DataPath, "Save"));
		// Writes a short blob in place of the prefs file before startup runs, so that the startup
		// load has to read it.
		File.WriteAllBytes(Path.Combine(m_DataPath, "Save", "PlayerPrefs"), new byte[] { 2, 0, 0, 0, 9 });
		Create<ConsoleUserManager>();
		Create<StorageManager>();
		Create<ConsoleStartup>();
		bool complete = false;
		ConsoleStartup.LoadErrorType? error = null;
		ConsoleStartup.OnStartupComplete = () => complete = true;
		ConsoleStartup.OnLoadError = (type, message) => error = type;

		// Waits for the error rather than for completion; the assert that follows checks that
		// startup stops and never reports complete.
		UnityHost.RunUntil(() => error != null, 30);

		Assert.Equal(ConsoleStartup.LoadErrorType.PlayerPrefsFailed, error);
		Assert.False(complete);
	}
}
