/*
 * Stands in for a real profanity check: each request is answered one frame later with its own
 * message and false for the other three arguments. Initialise must run first, because the
 * coroutine is started on the ProfanityFilterManager component it finds.
 */
using System.Collections;

namespace JALVIBEX.ConsoleManagers.ProfanityFilter {
	public class EditorProfanityFilterModule : IProfanityFilterModule {

		private ProfanityFilterManager m_ProfanityFilter;

		public void Initialise(UnityEngine.MonoBehaviour a_ProfanityFilterMB) {
			m_ProfanityFilter = a_ProfanityFilterMB.GetComponent<ProfanityFilterManager>();
		}

		public void Shutdown() {
		}

		public bool DetectProfanityAsync(ProfanityFilterManager.ProfanityRequestItem a_ProfanityRequestItem) {
			m_ProfanityFilter.StartCoroutine(FireCallbackDelayed(a_ProfanityRequestItem));
			return true;
		}

		private IEnumerator FireCallbackDelayed(ProfanityFilterManager.ProfanityRequestItem a_ProfanityRequestItem) {
			// Waiting one frame means the callback fires after DetectProfanityAsync has returned
			// true, never during that call.
			yield return null;
			a_ProfanityRequestItem.FireCallback(false, false, a_ProfanityRequestItem.m_Message, false);
		}
	}
}
