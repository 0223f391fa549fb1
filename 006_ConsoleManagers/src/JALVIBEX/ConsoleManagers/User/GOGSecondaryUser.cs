using System;
using UnityEngine;

namespace JALVIBEX.ConsoleManagers.User {
	/// <summary>
	/// Basic PC Local User
	/// </summary>
	public class GOGSecondaryUser : GOGUser {
		/// <summary>
		/// Overridden to allow local name to be overridden.
		/// </summary>
		public override string UserDisplayName {
			get {
				return m_CustomDisplayName;
			}
		}

		/// <summary>
		/// Name to return when ID is requested.
		/// </summary>
		private string m_CustomDisplayName;

		/// <summary>
		/// Construct PC Console User.
		/// </summary>
		public GOGSecondaryUser() {
			// The persona name is copied once, at construction; later renames change only this
			// copy.
			m_CustomDisplayName = base.UserDisplayName;
		}

		/// <summary>
		/// Override of whether we can rename a PC user.
		/// </summary>
		public override bool CanRenameUser {
			get {
				return true;
			}
		}

		/// <summary>
		/// Override of rename for PC users,
		/// </summary>
		public override void DoRenameUser(string a_NewDisplayName) {
			// Only this object's name changes; nothing is sent to Galaxy.
			m_CustomDisplayName = a_NewDisplayName;
		}
	}
}
