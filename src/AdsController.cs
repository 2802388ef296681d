/*
 * Shows an ad through IntegrationsManager and, when the SHOW_AD_COMPLETE event arrives, grants the
 * reward tied to the place passed to ShowAd and counts the ad for the user. The place is kept in a
 * field between the request and the completion, so a second ShowAd before the first completes
 * replaces the place that gets rewarded.
 */
using engine.integrations;
using engine.unity;

using UnityEngine;



public sealed class AdsController {
  private IntegrationEventAdPlace _adPlace;

  private AdsController() {


  }

  private static AdsController _instance = null;

  public static AdsController Get {
    get { return _instance ?? (_instance = new AdsController()); }
  }

  /// <summary>
  /// Remembers the place, whose reward AdShowComplete applies, and shows the ad.
  /// </summary>
  public void ShowAd(IntegrationEventAdPlace adPlace) {
    _adPlace = adPlace;
    AdShow();
  }

  private void AdShow() {
    // Removing the handler before adding it keeps repeated ShowAd calls from stacking a second
    // copy of it.
    IntegrationsManager.Get.RemoveListener(IntegrationEventType.SHOW_AD_COMPLETE, OnAdShowComplete);
    IntegrationsManager.Get.AddListener(IntegrationEventType.SHOW_AD_COMPLETE, OnAdShowComplete);
    IntegrationsManager.Get.SendEvent(IntegrationEventShowAd.Get);
  }

  private void OnAdShowComplete(IIntegration integ, IntegrationEvent _event) {
    // The handler unsubscribes itself at once, so only the first completion after a request is
    // rewarded.
    IntegrationsManager.Get.RemoveListener(IntegrationEventType.SHOW_AD_COMPLETE, OnAdShowComplete);

    //  рекламный клик успешен выдать вознаграждение
    // выгрузить рекламное окно и вернуть игрока к его текущему состоянию
    AdShowComplete();
  }

  private void AdShowComplete() {
    // Places not listed
    // here grant nothing, but the ad is still counted.
    switch (_adPlace) {
      case IntegrationEventAdPlace.MAP_POINT:
        BonusController.Get.ProcessBonus(SettingsController.Get.LureBonusForADS).Apply();

        break;
      case IntegrationEventAdPlace.SHOP:
        BonusController.Get.ProcessBonus(SettingsController.Get.ShopBonusForADS).Apply();

        break;
      case IntegrationEventAdPlace.BANK:
        BonusController.Get.ProcessBonus(SettingsController.Get.BankBonusForADS).Apply();

        break;
      case IntegrationEventAdPlace.COMMON:
        BonusController.Get.ProcessBonus(SettingsController.Get.CommonBonusForADS).Apply();

        break;
      case IntegrationEventAdPlace.CATCH_MON:
        // CATCH_MON grants CubesCntForAds items of the cube artikul instead of a configured bonus.
        int count = SettingsController.Get.CubesCntForAds;
        CubeData cube = ArtikulController.Get.GetCubeData();
        UserArtikulController.Get.AddUserArtikulByArtikulId(cube.id, count);
        break;
    }
    UserController.Get.AddAdShown();
  }

}
