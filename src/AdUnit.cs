/*
 * Holds a click URL and an image URL. Load downloads imageUrl, and a coroutine waits for it and
 * stores the texture in image only when no error is reported.
 */
using UnityEngine;
using System.Collections;

public class AdUnit : MonoBehaviour{
	public string url;
	public string imageUrl;
	
	public Texture2D image;
	
	public string urlScheme;
	public string packageName;

	public void Init(string url, string imageUrl){
		this.url = url;
		this.imageUrl = imageUrl;
	}
	
	public void Load(){
		WWW www = new WWW(imageUrl);
		if(www.error == null){
			Debug.Log("WWW NO ERROR");
		}else{
			Debug.Log("WWW ERROR");
		}
		StartCoroutine(LoadImage(www));
	}
	
	IEnumerator LoadImage(WWW www){
		yield return www;
		// check for errors
		if (www != null && www.error == null){
			image = www.texture;
		}	
	}
}
