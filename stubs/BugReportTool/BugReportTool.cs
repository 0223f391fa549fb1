// Stand-in for the bug-report tool parts (DG, DG.Util) the game's DG folder does not ship: UsageExample keeps the reports in a list instead of posting them to the web service; nothing goes over the network.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG
{
	/// <summary>One report handed to UsageExample.SendReport.</summary>
	public class BugReport
	{
		public string Title;
		public string Description;
		public string Type;
		public List<Texture2D> Screenshots;
	}

	/// <summary>The tool's front end: offers the report types and takes the reports (kept in Reports).</summary>
	public class UsageExample : MonoBehaviour
	{
		public static UsageExample Instance { get; private set; }

		public List<string> reportTypes = new List<string>();
		public readonly List<BugReport> Reports = new List<BugReport>();

		public bool IsInProgress { get; private set; }

		protected virtual void Awake()
		{
			Instance = this;
		}

		protected virtual void OnDestroy()
		{
			if (Instance == this)
			{
				Instance = null;
			}
		}

		public virtual void SendReport(string title, string description, string type, List<Texture2D> screenshots)
		{
			IsInProgress = true;
			Reports.Add(new BugReport
			{
				Title = title,
				Description = description,
				Type = type,
				Screenshots = screenshots != null ? new List<Texture2D>(screenshots) : new List<Texture2D>()
			});
			Debug.Log("Bug report kept locally (not sent): " + title);
			IsInProgress = false;
		}
	}

	public static class ScreenshotTool
	{
		/// <summary>A screen-sized texture; nothing is rendered here, so it holds no picture.</summary>
		public static Texture2D TakeScreenshot()
		{
			return new Texture2D(Mathf.Max(1, Screen.width), Mathf.Max(1, Screen.height));
		}
	}

	/// <summary>Draws on a screenshot in the tool. Keeps the texture; _OnDisable runs when it is switched off.</summary>
	public class Painter : MonoBehaviour
	{
		public Texture2D baseTex;

		public event Action _OnDisable;

		protected virtual void OnDisable()
		{
			if (_OnDisable != null)
			{
				_OnDisable();
			}
		}
	}
}

namespace DG.Util
{
	/// <summary>Plain singleton component: Instance is the first live one found (or the one that woke).</summary>
	public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		static T _instance;

		public static T Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = FindObjectOfType<T>();
				}
				return _instance;
			}
		}

		protected virtual void Awake()
		{
			if (_instance == null)
			{
				_instance = this as T;
			}
		}
	}
}
