/*
 * Card for big-picture messages. Init shows the placeholder and starts a coroutine that downloads
 * ImageURL with WWW, loads the bytes into a new texture, assigns it to AdImage and then hides the
 * placeholder.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SELRANEX;

public class SidebarOnAirCarouselContentBigPicture : SidebarOnAirCarouselContent
{
	[Header("UI Elements")]
	public GameObject Placeholder;
	public RawImage AdImage;

	private string _url;

	IEnumerator LoadImageURL()
	{
		WWW www = new WWW(_url);

		yield return www;
		
		Texture2D _texture = new Texture2D(1, 1, TextureFormat.RGB24, false);
		_texture.filterMode = FilterMode.Trilinear;

		www.LoadImageIntoTexture(_texture);
		AdImage.texture = _texture;
		
		www.Dispose();
		www = null;

		Placeholder.SetActive(false);
	}

	public override void Init(OnAirMessage aOnAirMessage)
	{
		base.Init(aOnAirMessage);

		Placeholder.SetActive(true);

		_url = _onAirMessage.ImageURL;

		StartCoroutine(LoadImageURL());
	}
}
