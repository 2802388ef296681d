/*
 * Lists the skins the user owns, lets the user select one and make it active, and opens an
 * external export page for the selected skin. Init clones a hidden SkinItem per owned skin and
 * gives each two callbacks. Selecting a skin clears every item's border before the clicked item
 * draws its own, and Use sets the active skin. The selection starts as the user's active skin, so
 * export works without a click.
 */
using System.Collections;
using System.Collections.Generic;
using engine.data;
using engine.unity;
using UnityEngine;

[GameWindowParams(BaseGameWindowType.SKIN_EXPORT_WINDOW)]
public class SkinExportWindow : BaseGameWindow
{
	public UIScrollView scroll;
	public UITable table;
	public SkinItem template;
	public UIWidget tableContainer;

	private static SkinExportWindow _instance = null;

	private SkinData _activeSkin;
	private readonly List<SkinItem> _items = new List<SkinItem>();

	public static SkinExportWindow Get
	{
		get { return _instance; }
	}

	public static bool IsShowWindow
	{
		get { return _instance != null && _instance.IsShow; }
	}

	public static void Show()
	{
		if (_instance != null)
		{
			return;
		}
		var wnd = Load("SkinExportWindow") as SkinExportWindow;
		wnd.Params.needFader = true;
		wnd.Params.allowTouchOutside = false;
		wnd.Params.queueType = WindowQueue.Type.New;
		wnd.InternalShow();
	}

	public override void OnShow()
	{
		base.OnShow();
		_instance = this;
		Init();
	}

	public override void OnHide()
	{
		_instance = null;
		base.OnHide();
	}

	private void Init()
	{
		_activeSkin = UserController.Get.GetActiveSkin();
		var artikuls = UserArtikulController.Get.GetUserArtikulsByArtikulType(ArtikulType.SKIN);
		NGUITools.SetActive(template.gameObject, false);
		foreach (var artikul in artikuls)
		{
			var data = SkinStorageData.Get.GetObjectByKey(artikul.artikulId);
			var go = NGUITools.AddChild(table.gameObject, template.gameObject);
			var item = go.GetComponent<SkinItem>();
			item.SetData(data, artikul.Id, OnSkinClick, OnSkinUseClick);
			NGUITools.SetActive(go, true);
			_items.Add(item);
		}

		// Rows of three, rounded up: 7 skins give 6 / 3 + 1 = 3 rows. With no skins, integer
		// division truncates -1 / 3 to 0, so one row is still reserved.
		tableContainer.height = template.GetComponent<UIWidget>().height * ((_items.Count - 1) / 3 + 1);
		StartCoroutine(UpdateScroll());
	}

	/// <summary>
	/// Waits a frame so the table has laid out the new items before the scroll view resets.
	/// </summary>
	private IEnumerator UpdateScroll()
	{
		yield return null;
		scroll.ResetPosition();
	}

	private void OnSkinClick(SkinData data)
	{
		_activeSkin = data;
		foreach (var item in _items)
		{
			item.SetBorder(false);
		}
	}

	private void OnSkinUseClick(int userSkinId)
	{
		UserController.Get.SetActiveSkin(userSkinId);
	}

	public void OnSkinExportClick()
	{
		// Nothing is opened when no skin is selected.
		if (_activeSkin == null)
		{
			return;
		}
		// The skin's exportUrl is appended as a query value to a fixed web address, and the result
		// is opened with Application.OpenURL.
		var downloadUrl = "http://www.minecraft.net/profile/skin/remote?url=" + _activeSkin.exportUrl;
		Application.OpenURL(downloadUrl);
	}

	public void OnInfoButtonClick()
	{
		MessageWindow.Show(new MessageWindowParams(
			LocalizationManager.GetTranslate("skin_export.info"),
			LocalizationManager.GetTranslate("skin_export.title"),
			string.Empty,
			null,
			"OK",
			null,
			"CANCEL",
			MessageWindowParams.MessageWndType.MESSAGE_ONLY_TYPE,
			KeyCode.None));
	}

}
