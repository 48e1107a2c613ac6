using UnityEngine;
using BrileVel.Service;

/**
 *  버튼에서 호출하는 화면 이동 모음.
 * */
public class CommonController : MonoBehaviour
{
	/// <summary>
	/// These names must match scenes in the build settings, or loading by name fails.
	/// </summary>
	private string menuSence = "2.MenuSence";
	private string helpSence = "4.Help";
	private string loginSenceName = "3.LoginByAuthCodeByInput";
	private string restSence = "6.Rest";
	private string GallerySence = "7.Gallery";
	private string mainARSence = "MainARSence";

	/// <summary>
	/// 로그인 화면 진입.
	/// </summary>
	public void GoInputLoginSence()
	{ 
		 Application.LoadLevel(loginSenceName);
		// LoadLevel finishes at the end of the frame, so this Reset still runs.
		BrileVel.Configuration.Current.Reset ();
	}

	/// <summary>
	/// 로그인 화면에 진입.
	/// </summary>
	public void GoLoginScene ()
	{
		ArUtils.ChangeSence(loginSenceName);
		BrileVel.Configuration.Current.Reset ();
	}

	/// <summary>
	/// 도움 화면에 진입.
	/// </summary>
	public void GoHelpSence ()
	{
		 Application.LoadLevel (helpSence);
	}

	/// <summary>
	/// 메뉴 화면에 진입.
	/// </summary>
	public void GoMenuSence ()
	{
		 Application.LoadLevel (menuSence);
		BrileVel.Configuration.Current.Reset ();
		// GameObject.Find only finds active objects, so an inactive SenceController is not
		// destroyed.
		Destroy(GameObject.Find ("SenceController"));
	}

	/// <summary>
	/// 휴식 화면 진입.
	/// </summary>
	public void GoRest() {
		// Unloading is asynchronous; assets still referenced by the current scene are kept.
		Resources.UnloadUnusedAssets();
		Application.LoadLevel (restSence);
		Destroy (GameObject.Find ("SenceController"));
	}
	/// <summary>
	/// 공식 사이트 링크를 연다.
	/// </summary>
	public void GoOfficeSite() {
		Application.OpenURL ("http://www.mikecrm.com/f.php?t=FORM_ID");
	}
	/// <summary>
	/// 타오바오 상점 열.
	/// </summary>
	public void GoStore() {
		Application.OpenURL ("https://item.taobao.com/item.htm?id=ITEM_ID");     
	}
	/// <summary>
	/// 응용 무료 다운로드.
	/// </summary>
	public void GoFreeDown() {
		Application.OpenURL ("https://www.app-download.example/download/");
	}

	/// <summary>
	/// 사진첩에 진입합니다.
	/// </summary>
	public void GoGallery() {
		 Application.LoadLevel (GallerySence);
		BrileVel.Configuration.Current.Reset ();
		Destroy(GameObject.Find ("SenceController"));
	}

	/// <summary>
	/// AR 화면에 진입.
	/// </summary>
	public void MainARSence() {
		ArUtils.ChangeSence(mainARSence);
		BrileVel.Configuration.Current.Reset();
	}
}
