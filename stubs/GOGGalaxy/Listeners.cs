// Stand-in for the GOG Galaxy SDK (Galaxy.Api) listeners: a global listener registers itself when made and unregisters when disposed.
using System;
using System.Collections.Generic;

namespace Galaxy.Api
{
	public abstract class IAuthListener
	{
		public enum FailureReason
		{
			FAILURE_REASON_UNDEFINED,
			FAILURE_REASON_GALAXY_SERVICE_NOT_AVAILABLE
		}

		public abstract void OnAuthSuccess();
		public abstract void OnAuthFailure(FailureReason failureReason);
		public abstract void OnAuthLost();
	}

	public abstract class GlobalAuthListener : IAuthListener, IDisposable
	{
		private static readonly List<GlobalAuthListener> s_Registered = new List<GlobalAuthListener>();

		protected GlobalAuthListener()
		{
			s_Registered.Add(this);
		}

		public virtual void Dispose()
		{
			s_Registered.Remove(this);
		}

		public static GlobalAuthListener[] Registered()
		{
			return s_Registered.ToArray();
		}
	}

	public abstract class IUserStatsAndAchievementsRetrieveListener
	{
		public enum FailureReason
		{
			FAILURE_REASON_UNDEFINED
		}

		public abstract void OnUserStatsAndAchievementsRetrieveSuccess(GalaxyID userID);
		public abstract void OnUserStatsAndAchievementsRetrieveFailure(GalaxyID userID, FailureReason failureReason);
	}

	/// <summary>
	/// Nothing is retrieved while no user is signed in, so this listener is never called.
	/// </summary>
	public abstract class GlobalUserStatsAndAchievementsRetrieveListener : IUserStatsAndAchievementsRetrieveListener, IDisposable
	{
		public virtual void Dispose()
		{
		}
	}
}
