/*
 * One tile in the skin list. It draws the skin texture, a selection border with a Use button, and
 * a used marker that shows when the skin matches the user's active skin. Clicks go to the window
 * callbacks set in SetData.
 */
using engine.data;
using engine.unity;
using UnityEngine;

public class SkinItem : MonoBehaviour
{
	public UITexture icon;
	public UISprite border;
	public UIButton useBtn;
	public UISprite borderUsed;
	public UILabel used;

	private int _userSkinId;
	private SkinData _skinData;
	private System.Action<SkinData> _onClick;
	private System.Action<int> _onUseClick;

	public void SetData(SkinData skinData, int userSkinId, System.Action<SkinData> onClick, System.Action<int> onUseClick)
	{
		_skinData = skinData;
		_onClick = onClick;
		_onUseClick = onUseClick;
		_userSkinId = userSkinId;

		icon.mainTexture = TextureCacheHolder.Get.GetTextureBySkinId(_skinData.id);
		SetBorder(false);
	}

	public void SetBorder(bool active)
	{
		NGUITools.SetActive(border.gameObject, active);
		NGUITools.SetActive(useBtn.gameObject, active);
		SetUsedBorder();
	}

	private void SetUsedBorder()
	{
		var showBorder = _skinData.id == UserController.Get.GetActiveSkin().id;
		NGUITools.SetActive(borderUsed.gameObject, showBorder);
		NGUITools.SetActive(used.gameObject, showBorder);
	}

	/// <summary>
	/// The window callback runs first and clears every border. This tile then selects itself unless
	/// its skin is already the active one.
	/// </summary>
	private void OnClick()
	{
		_onClick(_skinData);
		if (_skinData.id != UserController.Get.GetActiveSkin().id)
		{
			SetBorder(true);
		}
	}

	public void OnUseBtnClick()
	{
		_onUseClick(_userSkinId);
		// Calling the select callback after activation clears all borders. Each SetBorder then
		// rechecks the active skin, which moves the used marker to the new skin.
		_onClick(_skinData);
	}
}
