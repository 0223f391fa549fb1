/*
 * Tests the three preference stores: values round trip through each, ConsolePlayerPrefs keeps its
 * data in InMemoryPlayerPrefs and raises a save event, missing keys give defaults, and a
 * SecurePlayerPrefs value replaced from outside reads back as 0.
 */
using System;
using UnityEngine;
using Xunit;

public class PlayerPrefsTests : GameTestBase
{
	public override void Dispose()
	{
		// The in-memory store is static, so it is emptied after each test to keep values from
		// leaking into the next one.
		InMemoryPlayerPrefs.DeleteAll();
		base.Dispose();
	}

	[Fact]
	public void SecurePlayerPrefs_StringsRoundTrip_UnderAHiddenKey()
	{
		SecurePlayerPrefs.SetString("Name", "Kiko");

		Assert.Equal("Kiko", SecurePlayerPrefs.GetString("Name"));
		Assert.True(SecurePlayerPrefs.HasKey("Name"));
		// The secure value is not kept under its plain name in the console store.
		Assert.False(ConsolePlayerPrefs.HasKey("Name"));
	}

	[Fact]
	public void InMemoryPlayerPrefs_SerialisesAndDeserialises()
	{
		InMemoryPlayerPrefs.SetInt("Level", 4);
		InMemoryPlayerPrefs.SetFloat("Volume", 0.75f);
		InMemoryPlayerPrefs.SetString("Language", "fr");
		InMemoryPlayerPrefs.SetBytes("Save0", new byte[] { 9, 8, 7 });
		UnitySerializer writer = new UnitySerializer();
		InMemoryPlayerPrefs.SerializePlayerPrefs(writer);
		InMemoryPlayerPrefs.DeleteAll();

		InMemoryPlayerPrefs.DeserializePlayerPrefs(new UnitySerializer(writer.ByteArray));

		Assert.Equal(4, InMemoryPlayerPrefs.GetInt("Level"));
		Assert.Equal(0.75f, InMemoryPlayerPrefs.GetFloat("Volume"));
		Assert.Equal("fr", InMemoryPlayerPrefs.GetString("Language"));
		Assert.Equal(new byte[] { 9, 8, 7 }, InMemoryPlayerPrefs.GetBytes("Save0"));
	}

	[Fact]
	public void ConsolePlayerPrefs_KeepsValuesInItsStoreAndAnnouncesSaves()
	{
		int saves = 0;
		Action onSaved = () => saves++;
		ConsolePlayerPrefs.OnConsolePlayerPrefsSaved += onSaved;
		try
		{
			ConsolePlayerPrefs.SetInt("Checkpoint", 12);
			ConsolePlayerPrefs.SetBytes("save0", new byte[] { 1, 2 });
			ConsolePlayerPrefs.DisableAutoSave();
			ConsolePlayerPrefs.SetInt("Checkpoint", 13);
			ConsolePlayerPrefs.Save();
			ConsolePlayerPrefs.EnableAutoSave();
		}
		finally
		{
			// The handler is removed in finally so the static event is not left holding it when a
			// call in the try block fails.
			ConsolePlayerPrefs.OnConsolePlayerPrefsSaved -= onSaved;
		}

		Assert.Equal(2, saves);
		// The value written through ConsolePlayerPrefs is read back from InMemoryPlayerPrefs, and
		// Unity's PlayerPrefs never receives it.
		Assert.Equal(13, InMemoryPlayerPrefs.GetInt("Checkpoint"));
		Assert.Equal(new byte[] { 1, 2 }, ConsolePlayerPrefs.GetBytes("save0"));
		Assert.False(PlayerPrefs.HasKey("Checkpoint"));
	}

	[Fact]
	public void MissingKey_GivesDefaults()
	{
		Assert.False(ConsolePlayerPrefs.HasKey("Nothing"));
		Assert.Equal(0, ConsolePlayerPrefs.GetInt("Nothing"));
		Assert.Null(ConsolePlayerPrefs.GetBytes("Nothing"));
		Assert.Equal(5, SecurePlayerPrefs.GetInt("Nothing", 5));
	}

	[Fact]
	public void SecurePlayerPrefs_ValueChangedOutside_IsRejected()
	{
		SecurePlayerPrefs.SetInt("Crystals", 40);
		// The stored key is rebuilt here as the Base64 of the MD5 of the name; the value under it
		// is replaced with an encrypted "999", and the expected 0 shows that value is not
		// accepted.
		string storedKey = Convert.ToBase64String(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes("Crystals")));
		ConsolePlayerPrefs.SetString(storedKey, SecurePlayerPrefs.Encrypt("999"));

		Assert.Equal(0, SecurePlayerPrefs.GetInt("Crystals"));
	}
}
