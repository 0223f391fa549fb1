/*
 * Holds a player's own block identifier and the identifiers they have blocked, and answers whether
 * two players have blocked each other in either direction.
 */
using System.Collections.Generic;

namespace JALVIBEX.ConsoleManagers.User
{
	public class BlockedPlayerIds
	{
		public const string m_NoBlockId = "0";

		public string myBlockedId;
		public List<string> m_blockedPlayerList;
		
		public BlockedPlayerIds()
		{
			myBlockedId = m_NoBlockId;
			m_blockedPlayerList = new List<string>();
		}

		public bool IsBlocked(string a_newPlayerId)
		{
			// The "0" identifier means no player, so it never counts as blocked even if it appears
			// in the list.
			if (a_newPlayerId == m_NoBlockId)
			{
				return false;
			}

			for (int i = 0; i < m_blockedPlayerList.Count; i++)
			{
				if (m_blockedPlayerList[i] == a_newPlayerId)
				{
					return true;
				}
			}

			return false;
		}

		public bool BlockedEachOther(BlockedPlayerIds a_blockedIds)
		{
			if (a_blockedIds.IsBlocked(myBlockedId))
			{
				return true;
			}
			else if (IsBlocked(a_blockedIds.myBlockedId))
			{
				return true;
			}

			return false;
		}
	}
}
