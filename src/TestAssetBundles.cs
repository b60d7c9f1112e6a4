/*
 * Loads each named asset bundle from the project's Resources/AssetBundles folder in turn,
 * instantiates its main asset, logs load and instantiation times, and unloads the bundle while
 * keeping the instances; Update logs download progress.
 */
using UnityEngine;
using System.Collections;

public class TestAssetBundles : MonoBehaviour {
	private static string BundleURL = string.Empty;
	public string[] bundles;
	WWW www;

	// Use this for initialization
	void Start ()
	{
		BundleURL = "file:" + Application.dataPath + "/Resources/AssetBundles/";
		StartCoroutine(DownloadAndCache());
	}
	
	IEnumerator DownloadAndCache ()
	{
		while (!Caching.ready) {
			yield return null;
		}

		// Clearing first means version 0 is never found cached, so each run loads from the file
		// URL.
		Caching.CleanCache();

		foreach (string bundleName in bundles) {
			string bundlePath = BundleURL + bundleName;
			float time = Time.realtimeSinceStartup;

			using(www = WWW.LoadFromCacheOrDownload(bundlePath, 0)) {
				yield return www;
				if (www.error != null) {
					throw new System.Exception ("WWW download had an error:" + www.error);
				}

				AssetBundle bundle = www.assetBundle;

				Debug.Log("Loading Time: " + (Time.realtimeSinceStartup - time));

				time = Time.realtimeSinceStartup;

				Instantiate(bundle.mainAsset);

				Debug.Log("Instanitating Time: " + (Time.realtimeSinceStartup - time));
				bundle.Unload(false);
			}
		}
	}

	// Update is called once per frame
	void Update ()
	{
		if(www != null) {
			Debug.Log(www.progress);
			if(www.isDone) {
				enabled = false;
			}
		}
	}
}
