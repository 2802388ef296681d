/*
 * Holds the registered banners and shows a random one that is due at a given point. Per-banner
 * counters, advanced by IncInterval, decide which banners are due. When a shown banner completes,
 * OnAdShowComplete grants the reward for the place stored by ShowAd or ShowFirstBanner and counts
 * the ad.
 */
using engine.helpers;
using engine.integrations;
using engine.unity;

using System;
using System.Collections.Generic;
using UnityEngine;

public class BannerData {
  public string iconName;
  public string serverPath;
  public BannerType bannerType;
  public BannerPoint bannerPoint;
  public string navigateUrl;
  public uint ts;
  /// <summary>
  /// A banner is due when currInterval equals showInterval.
  /// </summary>
  public int showInterval = 0;
  public int currInterval = 0;
}


public sealed class BannerController {
  private int _adsCountShow;
  private IntegrationEventAdPlace _adPlace;
  private List<BannerData> _banners = new List<BannerData>();

  private BannerController() {


  }

  private static BannerController _instance = null;


  public List<BannerData> Banners {
    get {
      return this._banners;
    }
  }

  public static BannerController Get {
    get { return _instance ?? (_instance = new BannerController()); }
  }

  public void AddBannerData(BannerData data) {
    _banners.Add(data);
  }

  /// <summary>
  /// Remembers the place, whose reward AdShowComplete applies, and shows a due banner, if any.
  /// </summary>
  public void ShowAd(IntegrationEventAdPlace adPlace) {
    _adPlace = adPlace;
    AdShow();
  }

  public void OnAdShowComplete() {
    AdShowComplete();
  }

  public void ShowFirstBanner() {
    var banners = HasBannerToShow(BannerPoint.ON_START_GAME);
    if (banners.Count == 0) {
      return;
    }

    // Start banners are rewarded under ON_START_APP, which AdShowComplete does not list, so they
    // only count the ad.
    _adPlace = IntegrationEventAdPlace.ON_START_APP;
    BannerData banner = banners[UnityEngine.Random.Range(0, banners.Count)];
    BannerWindow.Show(new BannerWindowParams(banner));
  }

  /// <summary>
  /// Each banner's currInterval runs from 1 to showInterval and wraps. With showInterval 3 it goes
  /// 0,1,2,3,1,2,3, so the banner is due every third call. With showInterval 0 it is due only
  /// before the first call, after which it stays at 1.
  /// </summary>
  public void IncInterval() {
    foreach (var item in _banners) {
      if (item.currInterval >= item.showInterval) {
        item.currInterval = 0;
      }
      item.currInterval++;
    }
  }

  private void AdShow() {
    var banners = HasBannerToShow();
    if (banners.Count == 0) {
      return;
    }
    BannerData banner = banners[UnityEngine.Random.Range(0, banners.Count)];
    BannerWindow.Show(new BannerWindowParams(banner));
  }

  private void AdShowComplete() {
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
      // Here COMMON grants CubesCntForAds cube items rather than CommonBonusForADS.
      case IntegrationEventAdPlace.COMMON:
        int count = SettingsController.Get.CubesCntForAds;
        CubeData cube = ArtikulController.Get.GetCubeData();
        UserArtikulController.Get.AddUserArtikulByArtikulId(cube.id, count);
        break;
    }

    UserController.Get.AddAdShown();
  }

  /// <summary>
  /// Returns a new list, empty when nothing is due. Callers pick from it with Random.Range, whose
  /// upper bound is exclusive.
  /// </summary>
  public List<BannerData> HasBannerToShow(BannerPoint bannerPoint = BannerPoint.ADS_INSIDE) {
    List<BannerData> banners = new List<BannerData>();
    foreach (var banner in _banners) {
      if (banner.currInterval == banner.showInterval && banner.bannerPoint == bannerPoint) {
        banners.Add(banner);
      }
    }
    return banners;
  }
}
