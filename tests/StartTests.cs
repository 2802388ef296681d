using engine.helpers;
using engine.unity;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void StartSignsInLoadsTheDataAndShowsTheMap()
	{
		Assert.Equal("14.13", AppVersion.DeployVersion);
		int userId = SharedSettings.Get.GetValue("serverUserId", 0);
		Assert.True(userId > 0);
		Assert.NotNull(MonoSingleton<MapUnitsController>.Get.MyPlayer);

		AppController.Get.ReloadApp();
		Until(() => MapScreen.Get.IsActive);
		Assert.Equal(userId, SharedSettings.Get.GetValue("serverUserId", 0));
	}
}
