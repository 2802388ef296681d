using UnityEngine;

/// <summary>
/// Very simple script that lets the end-user choose a language.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Language Selection")]
[RequireComponent(typeof(UIPopupList))]
public class LanguageSelection : MonoBehaviour
{
	UIPopupList mList;

	void Awake ()
	{
		mList = GetComponent<UIPopupList>();

		// The list is filled in Awake, before Start hooks up the change handler.
		Refresh();
	}

	void Start ()
	{
		EventDelegate.Add(mList.onChange, delegate()
		{
			Localization.language = UIPopupList.current.value;
		});
	}

	/// <summary>
	/// Faster way of repopulating the language options.
	/// </summary>

	public void Refresh ()
	{
		// Skipped while no languages are known, leaving the list as it was.
		if (mList != null && Localization.knownLanguages != null)
		{
			mList.Clear();
			for (int i = 0, imax = Localization.knownLanguages.Length; i < imax; ++i)
				mList.items.Add(Localization.knownLanguages[i]);

			// Selects the current language once the options exist.
			mList.value = Localization.language;
		}
	}
}
