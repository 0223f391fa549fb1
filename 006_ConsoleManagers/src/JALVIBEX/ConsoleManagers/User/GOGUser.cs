using System;
using UnityEngine;

namespace JALVIBEX.ConsoleManagers.User {
	using Galaxy = global::Galaxy;
	/// <summary>
	/// Basic GOG User.
	/// </summary>
	public class GOGUser : IConsoleUser {

		/// <summary>
		/// Gets GOG's Galaxy ID for the Primary User.
		/// </summary>
		public Galaxy.Api.GalaxyID GalaxyID {
			get {
				// Queried from Galaxy on every access, never cached, so it always reflects the
				// currently signed-in Galaxy user.
				return Galaxy.Api.GalaxyInstance.User().GetGalaxyID();
			}
		}

		/// <summary>
		/// A Unique ID for this user. In GOG's case it's the Galaxy ID.
		/// </summary>
		public string UserUniqueID {
			get {
				return GalaxyID.ToString();
			}
		}

		/// <summary>
		/// A Display name for this user. By default it's the Galaxy Persona Name.
		/// </summary>
		public virtual string UserDisplayName {
			get {
				return Galaxy.Api.GalaxyInstance.Friends().GetPersonaName();
			}
		}

		/// <summary>
		/// Request the User Icon Asynchronously at the given size. Triggers the callback with the success flag and requested texture.
		/// </summary>
		public void GetUserIconAsync(ConsoleUserManager.UserIconSize a_Size, Action<bool, Texture2D> a_Callback) {
			// With no callback there is no one to report to, so no Galaxy call is made at all.
			if (a_Callback == null) {
				return;
			}
			try {
				Galaxy.Api.AvatarType imageAvatarType = Galaxy.Api.AvatarType.AVATAR_TYPE_NONE;
				switch (a_Size) {
				case ConsoleUserManager.UserIconSize.Large:
					imageAvatarType = Galaxy.Api.AvatarType.AVATAR_TYPE_LARGE;
					break;
				case ConsoleUserManager.UserIconSize.Medium:
					imageAvatarType = Galaxy.Api.AvatarType.AVATAR_TYPE_MEDIUM;
					break;
				case ConsoleUserManager.UserIconSize.Small:
					imageAvatarType = Galaxy.Api.AvatarType.AVATAR_TYPE_SMALL;
					break;
				default:
					imageAvatarType = Galaxy.Api.AvatarType.AVATAR_TYPE_NONE;
					break;
				}
				// Any size outside Large, Medium and Small ends here as a failure, without
				// querying Galaxy.
				if (imageAvatarType == Galaxy.Api.AvatarType.AVATAR_TYPE_NONE) {
					a_Callback(false, null);
					return;
				}
				// Only an avatar already available as RGBA is read; otherwise the request fails at
				// once and nothing is fetched.
				if (!Galaxy.Api.GalaxyInstance.Friends().IsFriendAvatarImageRGBAAvailable(GalaxyID, imageAvatarType)) {
					Debug.Log(string.Format("[GOGUser] Could not find the avatar image for user {0} ({1}).", UserDisplayName, imageAvatarType.ToString()));
					a_Callback(false, null);
					return;
				}
				uint avatarImageID = Galaxy.Api.GalaxyInstance.Friends().GetFriendAvatarImageID(GalaxyID, imageAvatarType);
				int width = 0;
				int height = 0;
				Galaxy.Api.GalaxyInstance.Utils().GetImageSize(avatarImageID, ref width, ref height);
				// Four bytes per pixel for RGBA32, e.g. a 64x64 avatar needs 64 * 64 * 4 = 16384
				// bytes.
				byte[] array = new byte[(width * height * 4)];
				Galaxy.Api.GalaxyInstance.Utils().GetImageRGBA(avatarImageID, array, (uint)array.Length);
				// No mipmaps, so LoadRawTextureData expects exactly width * height * 4 bytes,
				// which matches the buffer above.
				Texture2D texture2D = new Texture2D(width, height, TextureFormat.RGBA32, false, true);
				texture2D.LoadRawTextureData(array);
				texture2D.Apply();
				a_Callback(true, texture2D);
			} catch (Galaxy.Api.GalaxyInstance.Error error) {
				Debug.LogError(string.Format("[GOGUser] Error retrieving avatar image for user {0}: {1}.", UserDisplayName, error));
				a_Callback(false, null);
			} catch (Exception) {
				a_Callback(false, null);
			}
		}

		/// <summary>
		/// Whether or not the name that this user can be renamed.
		/// </summary>
		public virtual bool CanRenameUser {
			get {
				return false;
			}
		}

		/// <summary>
		/// Rename this user to the given value. In PC this would have no effect, but can be used for local users on console.
		/// </summary>
		public virtual void DoRenameUser(string a_NewDisplayName) {
		}
	}
}
