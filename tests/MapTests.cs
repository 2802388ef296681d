/*
 * Drives the map with simulated GPS fixes, compass headings, drags and scrolls, then checks the
 * player, camera and the shared flags in ProcessSharedData. Fix turns metre offsets from a fixed
 * start into latitude and longitude and runs the game on; Walk chains fixes and returns how far
 * the walked-metres stat moved. Press drags across ten frames. The Walked integration counts
 * PERS_WALKED events in a static counter that is never reset, so tests compare it before and
 * after.
 */
using System.Collections.Generic;
using System.Linq;
using engine.integrations;
using engine.unity;
using UnityEngine;
using Xunit;
using State = ProcessSharedData.MovingState;

public class MapTests : GameTest
{
	sealed class Walked : IIntegration
	{
		/// <summary>
		/// Static and never reset; read it as a difference.
		/// </summary>
		public static int Events;
		public void OnEvent(IntegrationEvent e) { if (e.Type == IntegrationEventType.PERS_WALKED) Events++; }
	}

	/// <summary>
	/// Runs once per process, so the integration is added only once.
	/// </summary>
	static MapTests() { IntegrationsManager.Get.Add(new Walked()); }

	/// <summary>
	/// M is degrees of latitude per metre: 7 m north adds 7/111225, about 0.0000629 degrees.
	/// </summary>
	const double Lat = 55.75, Lon = 37.61, M = 1 / 111225d;
	static PlayerComponents P => MonoSingleton<MapUnitsController>.Get.MyPlayer.GetComponent<PlayerComponents>();
	static ProcessSharedData D => P.playerControlController.SharedData;
	static Vector3 Pos => P.transform.position;
	static float Yaw => P.PlayerCameraController.CameraTransform.eulerAngles.y;

	/// <summary>A fix <paramref name="north"/> (or, when <paramref name="east"/>, east) metres from the start, then <paramref name="wait"/> seconds.</summary>
	static void Fix(double north, float wait = 0f, bool east = false)
	{
		// Longitude degrees shrink with latitude, so east offsets are divided by cos(55.75°),
		// about 0.5628: 1 m east is about 0.000016 degrees. Every fix reports 5 m accuracy.
		Input.location.SimulateFix(east ? Lat : Lat + north * M, east ? Lon + north * M / System.Math.Cos(Lat * System.Math.PI / 180) : Lon, 5f);
		PlayerLoop.Frame();
		PlayerLoop.Seconds(wait);
	}

	/// <summary>
	/// Sends fixes at from plus metres, from plus twice metres and so on, each followed by seconds
	/// of waiting: Walk(3, 7, 1f) sends 7, 14 and 21 m.
	/// </summary>
	static int Walk(int steps, double metres, float seconds, double from = 0, bool east = false)
	{
		int before = UserController.Get.CurrentUser.stats.metersWalked;
		for (int i = 1; i <= steps; i++) Fix(from + i * metres, seconds, east);
		return UserController.Get.CurrentUser.stats.metersWalked - before;
	}

	static void Press(Vector3 from, Vector3 to)
	{
		Input.SimulateMouse(from, true);
		PlayerLoop.Frame();
		for (int i = 1; i <= 10; i++) { Input.SimulateMouse(Vector3.Lerp(from, to, i / 10f), true); PlayerLoop.Frame(); }
		Input.SimulateMouse(to, false);
		PlayerLoop.Frames(2);
	}

	static Vector3 ScreenOf(Vector3 world) => P.PlayerCameraController.PlayerCamera.WorldToScreenPoint(world);

	[Fact]
	public void GpsFixesWalkThePlayer()
	{
		// Six seconds without a fix show the GPS error label.
		PlayerLoop.Seconds(6f);
		Assert.Contains(LocalizationManager.GetTranslate("ui.init.gps_error"), Labels());
		var states = new List<State>();
		D.OnChangeMovingState += states.Add;
		Fix(0, 1f);
		Assert.False(MessageWindow.IsShowWindow);
		Assert.False(D.isInputBlockProcess);
		float run = 0f;
		int walked = 0;
		// Fifteen 7 m steps a second apart, 105 m, tracking the highest run speed of the
		// animation.
		for (int i = 1; i <= 15; i++)
		{
			walked += Walk(1, 7, 1f, (i - 1) * 7);
			run = Mathf.Max(run, P.AnimatorController.AtsralDoubleContentController.SpeedRunMoving);
		}
		PlayerLoop.Seconds(3f);
		// Of the 105 m only a whole 100 is credited; the player ends near z 100, goes from Moving
		// back to Stay and the run speed falls back under 0.05.
		Assert.Equal(100, walked);
		Assert.InRange(Pos.z, 95f, 110f);
		Assert.Equal(State.Moving, states[0]);
		Assert.Equal(State.Stay, states.Last());
		Assert.True(run > 0.9f);
		Assert.True(P.AnimatorController.AtsralDoubleContentController.SpeedRunMoving < 0.05f);
		var pos = Pos;
		// A fix 2000 m from the start leaves the player where it was.
		Fix(2000, 2f);
		Assert.Equal(pos, Pos);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void DragsTurnAndZoomTheCameraAndTheCompassTurnsItUntilThen()
	{
		Fix(0, 1f);
		Input.compass.SimulateHeading(90f);
		PlayerLoop.Seconds(3f);
		Assert.InRange(Yaw, 88f, 92f);
		// A horizontal drag turns the camera away from the heading and switches off auto-rotation,
		// after which a new heading of 200 no longer turns it.
		Press(new Vector3(800, 1200), new Vector3(300, 1200));
		Assert.False(D.autoRotate);
		float yaw = Yaw;
		Assert.False(Mathf.Abs(yaw - 90f) < 5f);
		Input.compass.SimulateHeading(200f);
		PlayerLoop.Seconds(2f);
		Assert.Equal(yaw, Yaw, 1f);
		var cam = P.PlayerCameraController;
		float distance = Vector3.Distance(cam.CameraTransform.position, cam.transform.position);
		// Scrolling up brings the camera closer to its pivot.
		Input.SimulateScroll(1f);
		PlayerLoop.Frames(2);
		Assert.True(Vector3.Distance(cam.CameraTransform.position, cam.transform.position) < distance);
	}

	[Fact]
	public void EachBlockingSourceSetsAndClearsItsFlag()
	{
		// Set until the first fix finishes the first map load.
		Assert.True(D.isBlockAsmUpdateMapByFirstLoading);
		Fix(0, 1f);
		Assert.False(D.isInputBlockProcess);
		ShopWindow.Show();
		PlayerLoop.Frames(2);
		Assert.True(D.isInputBlockByWindow);
		ShopWindow.Get.Hide();
		PlayerLoop.Frames(2);
		Assert.False(D.isInputBlockByWindow);
		KillCamScreen.Get.Show();
		PlayerLoop.Frames(2);
		Assert.True(D.isInputBlockByScreen);
		MapScreen.Get.Show();
		PlayerLoop.Frames(2);
		Assert.False(D.isInputBlockByScreen);
		MapPointSpawnController.Get.SpawnEnemyPortal();
		PlayerLoop.Frames(2);
		Assert.True(D.isInputBlockByPortal);
		// The portal flag clears once the portal's open time has passed.
		PlayerLoop.Seconds(EnemyPortal.OpenTime + 0.1f);
		Assert.False(D.isInputBlockByPortal);
		SettingsController.Get.Data.useTutorial = true;
		TutorialController.Get.ShowCurrentStep();
		Assert.True(D.isInputBlockByTutorial);
		TutorialView.Dispatch(TutorialView.EventType.CLICK);
		Assert.False(D.isInputBlockByTutorial);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void TapsHitPointsOrPlaceTheMarker()
	{
		Fix(0, 1f);
		// A ground tap 3 m east and north places the marker at height 1.1 with its particles
		// playing.
		var ground = ScreenOf(Pos + new Vector3(3, 0, 3));
		Tap(ground.x, ground.y);
		var marker = P.tapPoint;
		Assert.True(marker.activeSelf);
		Assert.Equal(1.1f, marker.transform.position.y, 3);
		Assert.True(marker.GetComponent<ParticleSystem>().isPlaying);
		var at = marker.transform.position;
		var other = ScreenOf(Pos + new Vector3(-4, 0, 2));
		// A drag and a tap with a window open both leave the marker where it was.
		Press(other, other + new Vector3(200, 0));
		Assert.Equal(at, marker.transform.position);
		ShopWindow.Show();
		PlayerLoop.Frames(2);
		Tap(other.x, other.y);
		Assert.Equal(at, marker.transform.position);
		ShopWindow.Get.Hide();
		PlayerLoop.Frames(2);
		// Tapping a trainer opens a fight against its creatures and leaves the marker alone.
		var trainer = TapPoint<TrainerPoint>();
		Assert.Equal(trainer.TrainerMons, FightWindow.Get.team2cells.Select(c => c.PixelMonData.pixelMon));
		Assert.Equal(at, marker.transform.position);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void AstralTwinWalksByGpsForItsLifetime()
	{
		Fix(0, 1f);
		var twin = ArtikulController.Get.GetAstralTwinConsumableData();
		UserArtikulController.Get.AddUserArtikulByArtikulId(twin.id, 1);
		Assert.True(AstralTwinController.Get.StartAstralTwin());
		PlayerLoop.Frame();
		// Starting the twin spends the one owned twin and switches movement to the joystick.
		Assert.Equal(0, UserArtikulController.Get.GetUserArtikulCount(twin.id));
		Assert.Contains(LocalizationManager.GetTranslate("ui.notify.astral_twin_start"), Labels());
		Assert.Equal(ProcessSharedData.TypeMoving.Joystick, D.currentTypeMoving);
		Assert.True(UIMap.Get.joystickController.gameObject.activeInHierarchy);
		var start = Pos;
		// Three fixes 7 m apart move the twin body to about z 21 while the player stays at the
		// start.
		Walk(3, 7, 1f);
		Transform twinBody = P.AnimatorController.AtsralDouble;
		Assert.InRange(twinBody.position.z, 15f, 25f);
		Assert.Equal(start, Pos);
		int loads = 0;
		ChangeMapLoadingStateEvent.GlobalSubscribe(a => loads++, false);
		// The walk already used about three seconds; the rest of the lifetime brings back GPS
		// movement, but the twin stays active.
		PlayerLoop.Seconds((float)twin.lifeTime - 3f);
		Assert.Contains(LocalizationManager.GetTranslate("ui.notify.astral_twin_end"), Labels());
		Assert.Equal(ProcessSharedData.TypeMoving.GPS, D.currentTypeMoving);
		Assert.True(AstralTwinController.Get.isAstralTwinActive);
		PlayerLoop.Seconds(1f);
		// During the next second the player heads for the twin; after 1.1 more the twin is gone
		// and the player stands near z 21.
		Assert.InRange(Pos.z, 3f, 18f);
		PlayerLoop.Seconds(1.1f);
		Assert.False(AstralTwinController.Get.isAstralTwinActive);
		Assert.InRange(Pos.z, 15f, 25f);
		Assert.Null(P.AnimatorController.AtsralDouble);
		Assert.False(UIMap.Get.joystickController.gameObject.activeInHierarchy);
		Assert.True(loads > 0);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void SearchEnemyCountsDownToAPortalOrIsCancelled()
	{
		Fix(0, 1f);
		SearchEnemyWindow.Show();
		PlayerLoop.Frame();
		Assert.False(UIMap.Get.gameObject.activeInHierarchy);
		// The countdown starts between 3 and 5 and still shows after 2.9 seconds; the portal that
		// follows opens the fight.
		Assert.InRange(int.Parse(SearchEnemyWindow.Get.timer.text), 3, 5);
		PlayerLoop.Seconds(2.9f);
		Assert.True(SearchEnemyWindow.IsShowWindow);
		Until(() => !SearchEnemyWindow.IsShowWindow);
		Assert.Single(Object.FindObjectsOfType<EnemyPortal>());
		PlayerLoop.Seconds(EnemyPortal.OpenTime + 0.1f);
		FightWindow.Get.Hide();
		PlayerLoop.Frames(2);
		SearchEnemyWindow.Show();
		PlayerLoop.Frame();
		SearchEnemyWindow.Get.Cancel();
		PlayerLoop.Frames(2);
		Assert.False(SearchEnemyWindow.IsShowWindow);
		Assert.True(UIMap.Get.gameObject.activeInHierarchy);
		// With the tutorial on, the search window hides its cancel button.
		SettingsController.Get.Data.useTutorial = true;
		SearchEnemyWindow.Show();
		PlayerLoop.Frame();
		Assert.False(SearchEnemyWindow.Get.cancelBtn.gameObject.activeInHierarchy);
	}

	[Fact]
	public void FilterTakesFixesBetweenMinAndMaxDelta()
	{
		int accepted = 0;
		D.rawMovement.CallbackChangeLocation += (m, t) => accepted++;
		// Seven fixes at those distances north; four of them reach the change-location callback.
		foreach (double north in new[] { 0, 0.5, 1.5, 1121.5, 1101.5, 2500, 2505 }) Fix(north);
		Assert.Equal(4, accepted);
	}

	[Fact]
	public void FixesQueuedDuringASegmentPlayOnFromEachOther()
	{
		// Fixes at 7, 14 and 21 m arrive while the previous segment still plays; z never falls
		// back more than 0.01 per frame and ends between 18 and 27.
		Fix(0, 3f);
		Fix(7, 0.5f);
		Fix(14, 2f);
		Fix(21);
		float last = Pos.z;
		for (int i = 0; i < 300; i++)
		{
			PlayerLoop.Frame();
			Assert.True(Pos.z >= last - 0.01f, Pos.z + " after " + last);
			last = Pos.z;
		}
		Assert.InRange(last, 18f, 27f);
	}

	[Fact]
	public void OnlyShortQuickStepsCountAndWholeHundredsAreCredited()
	{
		Fix(0, 1f);
		int events = Walked.Events;
		// Steps of 9 m, or 7 m every 3.5 seconds, add nothing.
		Assert.Equal(0, Walk(12, 9, 1f));
		Assert.Equal(0, Walk(15, 7, 3.5f, 108));
		// Twenty-nine 7 m steps make 203 m; 100 is credited and one PERS_WALKED event is raised.
		Assert.Equal(100, Walk(29, 7, 1f, 213));
		Assert.Equal(events + 1, Walked.Events);
	}

	[Fact]
	public void StepsEastAreCreditedLikeStepsNorth()
	{
		Fix(0, 1f);
		// Twenty-five 5 m steps east make 125 m, credited as 100, as for steps north.
		Assert.Equal(100, Walk(25, 5, 1f, 0, true));
	}

	[Fact]
	public void AnOpenWindowKeepsTheStickAndDragsOffTheMap()
	{
		Fix(0, 1f);
		UserArtikulController.Get.AddUserArtikulByArtikulId(ArtikulController.Get.GetAstralTwinConsumableData().id, 1);
		AstralTwinController.Get.StartAstralTwin();
		// The stick is pressed at 18 percent of the screen height from the lower left corner.
		var stick = new Vector3(Screen.height * 0.18f, Screen.height * 0.18f);
		var pos = Pos;
		ShopWindow.Show();
		PlayerLoop.Frames(2);
		// With the shop open, neither the stick drag nor the camera drag takes effect.
		Press(stick, stick + new Vector3(0, 200));
		Press(new Vector3(800, 1200), new Vector3(300, 1200));
		Assert.Equal(pos, Pos);
		Assert.True(D.autoRotate);
		ShopWindow.Get.Hide();
		PlayerLoop.Frames(2);
		Press(stick, stick + new Vector3(0, 200));
		Press(new Vector3(800, 1200), new Vector3(300, 1200));
		Assert.NotEqual(pos, Pos);
		Assert.False(D.autoRotate);
	}

	[Fact]
	public void CompassWrapsAndIgnoresJitter()
	{
		Fix(0, 1f);
		// Pairs of heading and expected smoothed value: 355 wraps to -5, a 10-degree move from 5
		// to 15 is ignored, and 30 is taken.
		foreach (var (heading, smoothed) in new[] { (355f, -5f), (5f, 5f), (15f, 5f), (30f, 30f) })
		{
			Input.compass.SimulateHeading(heading);
			PlayerLoop.Seconds(4f);
			Assert.Equal(smoothed, D.compassHeading, 0.5f);
		}
	}

	[Fact]
	public void GpsOffShowsAMessageWhoseOkRestartsGps()
	{
		Input.location.SimulateEnabled(false);
		PlayerLoop.Frames(2);
		Assert.True(MessageWindow.IsShowWindow);
		// OK while location is still off, then cancel, brings the message back.
		MessageWindow.Get.OnOkClick();
		MessageWindow.Get.OnCancelClick();
		PlayerLoop.Frames(2);
		Assert.True(MessageWindow.IsShowWindow);
		Input.location.SimulateEnabled(true);
		// Once location is on, OK restarts it in Initializing, and the next fix closes the
		// message.
		MessageWindow.Get.OnOkClick();
		Assert.Equal(LocationServiceStatus.Initializing, Input.location.status);
		Fix(0, 1f);
		Assert.False(MessageWindow.IsShowWindow);
		Input.location.SimulateFail();
		PlayerLoop.Frames(2);
		Assert.True(MessageWindow.IsShowWindow);
	}

	[Fact]
	public void AstralTwinWithNoneOwnedOpensTheShopAndOneWorksAfterAReload()
	{
		// With no twin owned the start fails, opens the shop and keeps GPS movement.
		Assert.False(AstralTwinController.Get.StartAstralTwin());
		PlayerLoop.Frames(2);
		Assert.True(ShopWindow.IsShowWindow);
		Assert.Equal(ProcessSharedData.TypeMoving.GPS, D.currentTypeMoving);
		AppController.Get.ReloadApp();
		Until(() => MapScreen.Get.IsActive);
		UserArtikulController.Get.AddUserArtikulByArtikulId(ArtikulController.Get.GetAstralTwinConsumableData().id, 1);
		Assert.True(AstralTwinController.Get.StartAstralTwin());
		Assert.Equal(ProcessSharedData.TypeMoving.Joystick, D.currentTypeMoving);
	}
}
