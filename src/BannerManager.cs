/*
 * Downloads a banner image once Load is called and fades it in only while it is shown, loaded and
 * the download has succeeded. TaskDownload records the link target, fetches the image and sets the
 * done and success flags that UpdateShowHidePosition checks every frame. Unload clears the link
 * and destroys the downloaded texture.
 */
using UnityEngine;
using System.Collections;

public class BannerManager : CYSAREX.Singleton<BannerManager>
{
	private const float posShowY	= 50f;
	private const float posHideY	= -50f;
	
	[SerializeField]
	private UITexture		texture;
	
	private bool			isShow;
	
	private bool			isLoad;
	private bool			isDoneLoading;
	private bool			isSuccessLoading;
	
	private string			url = string.Empty;
	
	[SerializeField]
	private float			speed = 0.05f;
	
	//-----------------------------------------
	
	protected override void OnAwake(){}
	
	protected override void OnDestroyFunc()
	{
		Unload();
	}
	
	public void Load()
	{
		isLoad = true;
		StartCoroutine (TaskDownload());
	}
	
	public void Unload()
	{
		isLoad = false;
		url = string.Empty;
		if(texture!=null && texture.mainTexture != null)
		{
			Object.Destroy(texture.mainTexture);
			texture.mainTexture = null;
		}
	}
	
	public void Show()
	{
		isShow = true;
	}
	
	public void Hide()
	{
		isShow = false;
	}

	//-----------------------------------------
	
	private IEnumerator TaskDownload(){
		
		isDoneLoading = false;
		isSuccessLoading = false;
		
		GlobalObject go = GlobalObject.instance;
		
		url = go.net.bannerWeb;
		
		WWW www = new WWW (go.net.bannerURL);
		yield return www;
	
		// The network lock is released after the response, whether or not the download failed.
		go.net.lockAppNet = null;
		
		if ( !string.IsNullOrEmpty(www.error)) {
			www.Dispose ();
			isDoneLoading = true;
			yield break;
		}

		
		texture.mainTexture = www.texture;
		
		www.Dispose ();
		
		isDoneLoading = true;
		isSuccessLoading = true;
	}
	
	//-----------------------------------------
	
	void Update()
	{
		UpdateShowHidePosition();
	}
	
	private void UpdateShowHidePosition()
	{
		Vector3 pos = this.gameObject.transform.localPosition;
		
		bool isPermission = 
			isShow == true &&
			isLoad == true &&
			isDoneLoading == true &&
			isSuccessLoading == true;
		
		// Scaling by deltaTime times targetFrameRate keeps the per-frame step near speed when
		// frames run at the target rate; at 60 fps that is 0.05 per frame, about 20 frames for a
		// full fade.
		float delta = speed * (Time.deltaTime * Application.targetFrameRate);
		
		float alpha = (isPermission) ? 1f : 0f;
		texture.alpha = Mathf.MoveTowards(texture.alpha, alpha, delta);
		
		// The banner sits at the hidden position only when fully transparent; Lerp with t of 1
		// returns moveToY, so both branches place it there at once.
		float moveToY = (texture.alpha == 0f) ? posHideY : posShowY;
		
		if (Mathf.Approximately(moveToY, pos.y))
		{
			pos.y = moveToY;
			this.gameObject.transform.localPosition = pos;
		}
		else
		{
			pos.y = Mathf.Lerp(pos.y, moveToY, 1f);
			this.gameObject.transform.localPosition = pos;
		}
	}
	
	//-----------------------------------------
	
	private void OnButtonBanner()
	{
		Application.OpenURL( url );
	}
}
