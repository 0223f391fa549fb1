// Stand-in for Simple Localization's LocalizedTextMeshProUGUI: sets the TextMeshProUGUI text on this object from LocalizationKey, on Start and on every language change.
using UnityEngine;
using TMPro;

namespace Assets.SimpleLocalization
{
	public class LocalizedTextMeshProUGUI : MonoBehaviour
	{
		public string LocalizationKey;

		protected object[] _args = new object[0];

		public virtual void Start()
		{
			Localize();
			LocalizationManager.LocalizationChanged += Localize;
		}

		public virtual void OnDestroy()
		{
			LocalizationManager.LocalizationChanged -= Localize;
		}

		/// <summary>Sets the key (and format arguments) and shows its text at once.</summary>
		public virtual void SetLocalizationKey(string localizationKey, params object[] args)
		{
			LocalizationKey = localizationKey;
			_args = args ?? new object[0];
			Localize();
		}

		protected virtual void Localize()
		{
			TextMeshProUGUI text = GetComponent<TextMeshProUGUI>();
			if (text != null)
			{
				text.text = LocalizationManager.Localize(LocalizationKey, _args);
			}
		}
	}
}
