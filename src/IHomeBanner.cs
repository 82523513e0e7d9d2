/*
 * Home banner contract: transit mode, link, title, summary, store URL and a UnityEngine banner
 * texture.
 */
using UnityEngine;

public interface IHomeBanner
{
	BannerTransitMode GetTransit();

	string GetLink();

	string GetTitle();

	string GetSummary();

	string GetStoreURL();

	Texture2D GetBanner();
}
