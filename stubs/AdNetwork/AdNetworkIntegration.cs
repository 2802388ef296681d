// Stand-in for the ad network SDK: a rewarded ad that is watched to the end as soon as it is shown.
using engine.integrations;
using UnityEngine;

public sealed class AdNetworkIntegration : IIntegration
{
    public void OnEvent(IntegrationEvent integrationEvent)
    {
        if (integrationEvent.Type != IntegrationEventType.SHOW_AD)
        {
            return;
        }
        Debug.Log("Ad shown");
        IntegrationsManager.Get.Answer(this, new IntegrationEvent(IntegrationEventType.SHOW_AD_COMPLETE));
    }
}
