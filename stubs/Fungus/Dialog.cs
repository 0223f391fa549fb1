// Stand-in for Fungus dialog parts (SayDialog, Writer, DialogInput, Localization): they keep the settings the game gives them; Writer types text into the text component on its object over time.
using System.Collections;
using UnityEngine;
using TMPro;

namespace Fungus
{
	public class SayDialog : MonoBehaviour
	{
		public virtual void Stop()
		{
			Writer writer = GetComponent<Writer>();
			if (writer != null)
			{
				writer.Stop();
			}
		}
	}

	/// <summary>
	/// Types text into the TMP_Text or UI Text on its object: writingSpeed characters per second (whole words at a
	/// time with writeWholeWords), pausing punctuationPause after punctuation. Nothing waits for input here.
	/// </summary>
	public class Writer : MonoBehaviour
	{
		public float writingSpeed = 60f;
		public float punctuationPause = 0.25f;
		public bool writeWholeWords;

		public virtual bool IsWriting { get; protected set; }
		public virtual bool IsWaitingForInput { get; protected set; }

		public virtual void SetWritingSpeed(float speed) { writingSpeed = speed; }
		public virtual void SetPuntuationPause(float pause) { punctuationPause = pause; }
		public virtual void SetWriteWholeWords(bool value) { writeWholeWords = value; }
		public virtual void SetForceCutsceneWriting(bool value) { }

		/// <summary>The game's hook for hiding a cutscene bubble: the writer stops waiting.</summary>
		public virtual void OnCutsceneHideBubble()
		{
			IsWaitingForInput = false;
		}

		public virtual void Stop()
		{
			IsWriting = false;
			IsWaitingForInput = false;
		}

		public virtual IEnumerator Write(string content)
		{
			IsWriting = true;
			content = content ?? "";
			int shown = 0;
			SetText("");
			while (shown < content.Length && IsWriting)
			{
				int next = shown + 1;
				if (writeWholeWords && !char.IsWhiteSpace(content[shown]))
				{
					while (next < content.Length && !char.IsWhiteSpace(content[next]))
					{
						next++;
					}
				}
				int written = next - shown;
				shown = next;
				SetText(content.Substring(0, shown));
				if (shown >= content.Length)
				{
					break;
				}
				if (punctuationPause > 0f && ".,!?;:".IndexOf(content[shown - 1]) >= 0)
				{
					yield return new WaitForSeconds(punctuationPause);
				}
				else if (writingSpeed > 0f)
				{
					yield return new WaitForSeconds(written / writingSpeed);
				}
			}
			if (IsWriting)
			{
				SetText(content);
			}
			IsWriting = false;
		}

		protected virtual void SetText(string value)
		{
			TMP_Text tmp = GetComponent<TMP_Text>();
			if (tmp != null)
			{
				tmp.text = value;
				return;
			}
			UnityEngine.UI.Text text = GetComponent<UnityEngine.UI.Text>();
			if (text != null)
			{
				text.text = value;
			}
		}
	}

	public class DialogInput : MonoBehaviour
	{
		public virtual void SetIsCutScene(bool isCutScene) { }
	}

	/// <summary>Fungus's string table: it has no strings here, so changing the language does nothing.</summary>
	public class Localization : MonoBehaviour
	{
		public virtual void ClearLocalizeableCache() { }

		public virtual void SetActiveLanguage(string languageName, bool forceUpdate = false)
		{
		}
	}
}
