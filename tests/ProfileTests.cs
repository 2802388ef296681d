/*
 * Drives the profile, skin export, settings, language and several small windows through their
 * click handlers on a running game. It then checks labels, active objects, stored user data and
 * the URLs passed to OpenURL. PlayerLoop is advanced by frames or seconds wherever a result only
 * shows up after the game has updated. Opened captures the console during one click to read the
 * last opened URL. SkinItems reads the skin rows from the export window's table, so that window
 * has to be shown before it is called.
 */
using System;
using System.IO;
using System.Linq;
using engine.helpers;
using engine.unity;
using UnityEngine;
using Xunit;

public class ProfileTests : GameTest
{
	/// <summary>
	/// Console.Out is restored in finally even if the click throws. The last line starting with
	/// "OpenURL: " is taken and its 9-character prefix is cut off. If the click wrote no such line,
	/// Last throws.
	/// </summary>
	static string Opened(Action click)
	{
		var old = Console.Out;
		var output = new StringWriter();
		Console.SetOut(output);
		try { click(); } finally { Console.SetOut(old); }
		return output.ToString().Split('\n').Last(l => l.StartsWith("OpenURL: ")).Substring(9).Trim();
	}

	static SkinItem[] SkinItems()
	{
		// Reads the rows as children of the export window's table, so every caller shows
		// SkinExportWindow before calling this.
		return SkinExportWindow.Get.table.GetComponentsInChildren<SkinItem>();
	}

	[Fact]
	public void ProfileShowsTheUserChangesTheNickOpensSkinsAndTurnsTheCharacter()
	{
		ProfileWindow.Show();
		var w = ProfileWindow.Get;
		// The three labels are compared as one array, so a failure reports all of them together.
		Assert.Equal(new[] { "Trainer", "3/4", "0" }, new[] { w.title.text, w.pokemonCount.text, w.cupsCount.text });
		Assert.True(w.hat.gameObject.activeSelf);

		w.gameObject.SendMessage("OnChangeNickClick");
		var nick = Find<NickInputWindow>();
		// A nick of only spaces is rejected, and the input window stays open after OK.
		nick.nickInput.gameObject.SendMessage("Set", "  ");
		nick.OnOkClick();
		Assert.True(nick.IsShow);
		// Spaces around the nick are trimmed: " Ash " becomes "Ash" in both the profile title and
		// the stored user nick.
		nick.nickInput.gameObject.SendMessage("Set", " Ash ");
		nick.gameObject.SendMessage("OnOkClick");
		// The profile title is only checked after one frame has run.
		PlayerLoop.Frame();
		Assert.Equal("Ash", w.title.text);
		Assert.Equal("Ash", UserController.Get.CurrentUser.user.nick);
		Assert.False(nick.IsShow);

		// The export link is ExportUrl followed directly by the skin's own http address.
		Assert.StartsWith(ProfileWindow.ExportUrl + "http", Opened(w.OnSkinExportButtonClick));
		w.OnChangeSkinClick();
		Assert.True(SkinExportWindow.IsShowWindow);

		// After 10 frames the angle is strictly between 1 and 19, so the turn is animated rather
		// than instant. After half a second more it settles at 20.
		w.OnLeftRotate();
		PlayerLoop.Frames(10);
		Assert.InRange(w.pers.eulerAngles.y, 1f, 19f);
		PlayerLoop.Seconds(0.5f);
		Assert.Equal(20f, w.pers.eulerAngles.y, 2);
		// Two right turns of 20 degrees each go from 20 to -20, which eulerAngles reports as 340.
		for (int i = 0; i < 2; i++)
		{
			w.OnRightRotate();
			PlayerLoop.Seconds(1f);
		}
		Assert.Equal(340f, w.pers.eulerAngles.y, 0);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void SkinsListTheOwnedOnesAndSelectEquipExportAndInform()
	{
		ProfileWindow.Show();
		SkinExportWindow.Show();
		var w = SkinExportWindow.Get;
		var items = SkinItems();
		// Two owned skins are listed, and only the first one is marked as used.
		Assert.Equal(2, items.Length);
		Assert.Equal(new[] { true, false }, items.Select(i => i.used.gameObject.activeSelf));
		// With nothing selected, export uses the image of the skin currently in use.
		Assert.EndsWith("TrainerSkin00.png", Opened(w.OnSkinExportClick));

		// Clicking the second row selects it and shows only its use button. Export then follows
		// the selection rather than the used skin.
		items[1].SendMessage("OnClick");
		Assert.Equal(new[] { false, true }, items.Select(i => i.useBtn.gameObject.activeSelf));
		Assert.Equal("http://www.minecraft.net/profile/skin/remote?url=http://skins.example/skins/TrainerSkin01.png", Opened(w.OnSkinExportClick));

		// Using the selected skin makes id 11 active, moves the used mark to it and hides its use
		// button.
		items[1].OnUseBtnClick();
		Assert.Equal(11, UserController.Get.GetActiveSkin().id);
		Assert.Equal(new[] { false, true }, items.Select(i => i.used.gameObject.activeSelf));
		Assert.False(items[1].useBtn.gameObject.activeSelf);

		w.OnInfoButtonClick();
		PlayerLoop.Frame();
		Assert.Contains("Export a skin to use it elsewhere.", Labels());
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void SkinHatShowsOnlyForAHatSkinWhenTheCapIsNotHidden()
	{
		ProfileWindow.Show();
		var hat = ProfileWindow.Get.hat.gameObject;
		SkinExportWindow.Show();
		// The second skin hides the hat and the first shows it again. Once hideCap is set, using
		// the first skin leaves the hat off.
		SkinItems()[1].OnUseBtnClick();
		Assert.False(hat.activeSelf);
		SkinItems()[0].OnUseBtnClick();
		Assert.True(hat.activeSelf);
		SettingsController.Get.Data.hideCap = true;
		SkinItems()[0].OnUseBtnClick();
		Assert.False(hat.activeSelf);
	}

	[Fact]
	public void SettingsToggleMusicSoundsAndJoystickAndClearTheCache()
	{
		SettingsWindow.Show();
		var w = SettingsWindow.Get;
		// The flags come in pairs: music on/off, sounds on/off, joystick left/right. Each pair is
		// expected to have exactly one active.
		Func<bool[]> shown = () => new[] { w.MusicOn, w.MusicOFF, w.SoundsOn, w.SoundsOFF, w.JoistickLeft, w.JoistickRight }.Select(g => g.activeSelf).ToArray();
		Assert.Equal(new[] { true, false, true, false, true, false }, shown());
		// The support id shown is the stored serverUserId, and a nonzero value means sign-in
		// stored one.
		Assert.Equal(SharedSettings.Get.GetValue("serverUserId", 0).ToString(), w.SupportId.text);
		Assert.NotEqual("0", w.SupportId.text);

		w.OnMusicButtonClick();
		w.OnSoundsButtonClick();
		w.OnJoistickClick();
		Assert.Equal(new[] { false, true, false, true, false, true }, shown());
		Assert.False(SoundsController.PlayMusic);
		// Turning music off mutes the single looping AudioSource.
		Assert.True(UnityEngine.Object.FindObjectsOfType<AudioSource>().Single(a => a.loop).mute);
		Assert.False(SoundsController.PlaySounds);
		Assert.Equal(JoisticPosition.RIGHT, UserController.Get.CurrentUser.settings.joistickPosition);
		var joystick = UIMap.Get.joystickController;
		joystick.gameObject.SetActive(true);
		// With the joystick on the right, a point 300 pixels from the right edge is inside its
		// area and one 300 pixels from the left is not.
		Assert.True(joystick.CheckMousePositionInJoystickArea(new Vector3(Screen.width - 300, 300)));
		Assert.False(joystick.CheckMousePositionInJoystickArea(new Vector3(300, 300)));

		// A simulated location fix comes first, and then the test waits for the cache folder to
		// exist before clearing it.
		Input.location.SimulateFix(55.75, 37.61, 5f);
		Until(() => Directory.Exists(ASMController.CachePath));
		w.OnClearCacheBtnClick();
		PlayerLoop.Frame();
		Assert.False(Directory.Exists(ASMController.CachePath));
		Assert.Contains("The map cache is cleared.", Labels());
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void SettingsStayAfterAReload()
	{
		SettingsWindow.Show();
		SettingsWindow.Get.OnMusicButtonClick();
		SettingsWindow.Get.OnJoistickClick();
		// Music off and joystick right survive ReloadApp, while sounds, left untouched, stay on.
		AppController.Get.ReloadApp();
		Until(() => MapScreen.Get.IsActive);
		SettingsWindow.Show();
		var w = SettingsWindow.Get;
		Assert.Equal(new[] { false, true, true, false, false, true }, new[] { w.MusicOn, w.MusicOFF, w.SoundsOn, w.SoundsOFF, w.JoistickLeft, w.JoistickRight }.Select(g => g.activeSelf));
	}

	/// <summary>
	/// Calling show twice must still leave a single instance. After hide and one frame, Find
	/// returns null because the window object is gone.
	/// </summary>
	static void ShowsOnceAndHides<T>(Action show, Action hide) where T : BaseWindow
	{
		show();
		show();
		PlayerLoop.Frame();
		Assert.Single(UnityEngine.Object.FindObjectsOfType<T>());
		Assert.True(Find<T>().IsShow);
		hide();
		PlayerLoop.Frame();
		Assert.Null(Find<T>());
	}

	[Fact]
	public void SmallWindowsShowOnceHideAndDoTheirActions()
	{
		ShowsOnceAndHides<FaderWindow>(FaderWindow.Show, FaderWindow.HideWindow);
		ShowsOnceAndHides<FarmWindow>(FarmWindow.Show, FarmWindow.HideWindow);
		ShowsOnceAndHides<IncubatorWindow>(IncubatorWindow.Show, IncubatorWindow.HideWindow);
		ShowsOnceAndHides<InventoryWindow>(InventoryWindow.Show, InventoryWindow.HideWindow);
		ShowsOnceAndHides<LeaguesWindow>(LeaguesWindow.Show, LeaguesWindow.HideWindow);
		ShowsOnceAndHides<RatingWindow>(RatingWindow.Show, RatingWindow.HideWindow);

		// The farm's ad button adds 20 silver, which is checked after two frames.
		int silver = UserController.Get.GetUserMoney(MoneyType.Silver);
		FarmWindow.Show();
		FarmWindow.Get.OnAdsButtonClick();
		PlayerLoop.Frames(2);
		Assert.Equal(silver + 20, UserController.Get.GetUserMoney(MoneyType.Silver));
		FarmWindow.Get.OnCatchButtonClick();
		Assert.False(FarmWindow.IsShowWindow);

		IncubatorWindow.Show();
		Assert.IsType<IncubatorWindow>(WindowController.Get.ActiveWindow);
		IncubatorWindow.Get.OnActionButtonClick();
		Assert.True(IncubatorActionWindow.IsShowWindow);
		// The fader, behind the first of two windows that need it, goes after the last.
		IncubatorWindow.HideWindow();
		Assert.True(FaderWindow.IsShowWindow);
		IncubatorActionWindow.HideWindow();
		Assert.False(FaderWindow.IsShowWindow);
		// The inventory's shop button opens the shop window.
		InventoryWindow.Show();
		InventoryWindow.Get.OnShopButtonClick();
		Assert.True(ShopWindow.IsShowWindow);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void LanguageSelectionListsTheLanguagesAndSwitchesTheTexts()
	{
		// LanguageSelection fills its UIPopupList on the first frame.
		var list = new GameObject("Language").AddComponent<LanguageSelection>().GetComponent<UIPopupList>();
		PlayerLoop.Frame();
		Assert.Equal(new[] { "English", "Russian" }, list.items);
		Assert.Equal("English", list.value);
		// The language is reset to English in finally so later tests read English texts.
		try
		{
			list.value = "Russian";
			Assert.Equal("Russian", Localization.language);
			SkinExportWindow.Show();
			SkinExportWindow.Get.OnInfoButtonClick();
			PlayerLoop.Frame();
			Assert.Contains("Экспортируйте скин для другой игры.", Labels());
		}
		finally
		{
			Localization.language = "English";
		}
	}

	[Fact]
	public void ButtonActivateSetsItsTargetByState()
	{
		// OnClick sets the target's active flag to the button's state, and both values are tried.
		var target = new GameObject("Target");
		var button = new GameObject("Button").AddComponent<UIButtonActivate>();
		button.target = target;
		button.state = false;
		button.SendMessage("OnClick");
		Assert.False(target.activeSelf);
		button.state = true;
		button.SendMessage("OnClick");
		Assert.True(target.activeSelf);
	}
}
