/*
 * Loads a key-to-text table for the current GameData.GameLanguageCode and answers lookups from it
 * as a singleton that survives scene loads. initLocalizationData reads a JSON TextAsset from the
 * "master" asset bundle when AssetBundleManager has that bundle loaded, and otherwise from
 * Resources under Language/. Until a bundle-based load has happened, each lookup checks for the
 * bundle again and rebuilds the table from it once it appears.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

// This script handdle get & check localized text.

public class LocalizationManager : MonoBehaviour
{

	static private LocalizationManager _instance;
	private Dictionary<string, string> localizedText;
	private bool isReady = false;
	AssetBundle masterBundle = null;
	bool loadedAssetBundle = false;
	/// <summary>
	/// Returned by GetLocalizedValue in place of any key that is absent from the table.
	/// </summary>
	private string missingTextString = "Localized text not found";

	public static LocalizationManager instance
	{
		set
		{
			_instance = value;
		}
		get
		{
			// Reading instance before any Awake has run creates a new GameObject; AddComponent
			// runs its Awake, which registers it and loads the table.
			if (_instance == null)
			{
				GameObject gameObject = new GameObject();
				gameObject.name = "LocalizationManager";
				_instance = gameObject.AddComponent<LocalizationManager>();
			}
			return _instance;
		}
	}

	void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
		}
		else if (_instance != this)
		{
			Destroy(gameObject);
		}

		DontDestroyOnLoad(gameObject);
		initLocalizationData();
	}

	public void initLocalizationData()
	{
		// The table is rebuilt from scratch on each call, so a reload after the bundle appears
		// replaces the entries read from Resources. Dictionary.Add throws if the JSON lists the
		// same key twice.
		localizedText = new Dictionary<string, string>();

		masterBundle = AssetBundleManager.Instance.GetLoadedBundle("master");

		TextAsset textAsset;

		if (masterBundle == null)
		{
			string path = "Language/language_" + GameData.GameLanguageCode;
			textAsset = Resources.Load<TextAsset>(path);
		}
		else
		{
			textAsset = masterBundle.LoadAsset<TextAsset>("language_" + GameData.GameLanguageCode);
			// Once this is set, the lookup methods stop checking for the bundle.
			loadedAssetBundle = true;
		}



		if (textAsset != null)
		{
			LocalizationData loadedData = JsonUtility.FromJson<LocalizationData>(textAsset.text);

			for (int i = 0; i < loadedData.items.Length; i++)
			{
				localizedText.Add(loadedData.items[i].key, loadedData.items[i].value);
			}
			Debug.Log("Data loaded, dictionary contains: " + localizedText.Count + " entries");
		}
		else
		{
			Debug.LogError("Cannot find file!");
		}

		// This is set even when the file was not found, so ready means a load was attempted, not
		// that any entries exist.
		isReady = true;

	}
	public bool GetLocalizedValueExist(string key)
	{
		if (!loadedAssetBundle)
		{
			masterBundle = AssetBundleManager.Instance.GetLoadedBundle("master");

			if (masterBundle != null)
			{
				initLocalizationData();
			}
		}

		return localizedText.ContainsKey(key);
	}

	public string GetLocalizedValue(string key)
	{
		if (!loadedAssetBundle)
		{
			masterBundle = AssetBundleManager.Instance.GetLoadedBundle("master");

			if (masterBundle != null)
			{
				initLocalizationData();
			}
		}

		string result = missingTextString;
		if (localizedText.ContainsKey(key))
		{
			result = localizedText[key];
		}

		return result;
	}

	public bool GetIsReady()
	{
		return isReady;
	}
}
