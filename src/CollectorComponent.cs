using MiveVex;
using MiveVex.Event;
using MoreMountains.Tools;
using UnityEngine;
using AchievementGameEventType = MiveVex.Achievement.AchievementGameEventType;
using AchievementTypes = MiveVex.Achievement.AchievementTypes;

/// <summary>
/// Takes the pickups the rider touches: coins are paid through the data manager (shown as "+N"
/// over the rider and added to the fever gauge), a heart heals, an artifact gives a gallery piece,
/// an ad box gives a box (with the HUD's popup for each find),
/// and fly, centre fly and rocket items start their ride.
/// </summary>
public class CollectorComponent : DataManagerAccessClassParent
{
    SnowBoardPlayer player;

    protected override void Awake()
    {
        base.Awake();
        player = GetComponent<SnowBoardPlayer>();
    }

    void OnTriggerEnter(Collider other)
    {
        ItemComponent item = other.GetComponent<ItemComponent>();
        if (item == null || !item.gameObject.activeSelf || player.isDead)
        {
            return;
        }
        item.gameObject.SetActive(false);

        int coinsBefore = dataManager.ingameTotalCoin;
        switch (item.Type)
        {
            case ItemType.BronzeCoin:
                dataManager.ObtainBronzeCoin();
                break;
            case ItemType.SilverCoin:
                dataManager.ObtainSilverCoin();
                break;
            case ItemType.GoldCoin:
                dataManager.ObtainGoldCoin();
                break;
            case ItemType.Heart:
                player.healthComponent.GetHeartItem();
                EventManager.TriggerEvent(new AchievementEvent(AchievementGameEventType.GetHeart, 1, AchievementTypes.AddProgress));
                break;
            case ItemType.Artifact:
                if (dataManager.isPossibleToGetArtifact())
                {
                    dataManager.ObtainArtifact();
                    Singleton<InGameUICanvasComp>.Instance.ObtainArtifact();
                }
                break;
            case ItemType.AdBox:
                AdBox.AdBoxType box = FoundAdBoxType();
                dataManager.ObtainAdBox(box);
                Singleton<InGameUICanvasComp>.Instance.ObtainAdBox(box);
                break;
            case ItemType.Fly:
                player.StartFly();
                break;
            case ItemType.CenterFly:
                player.StartCenterFly();
                break;
            case ItemType.Rocket:
                player.StartRocket();
                break;
        }

        int earned = dataManager.ingameTotalCoin - coinsBefore;
        if (earned > 0)
        {
            player.ShowCoinText(earned);
            player.feverComponent.AddGauge(earned);
            if (!player.isGround)
            {
                EventManager.TriggerEvent(new AchievementEvent(AchievementGameEventType.JumpGetCoin, 1, AchievementTypes.AddProgress));
            }
        }
    }

    /// <summary>
    /// A box found is a 5-minute, 30-minute, 2-hour or 6-hour box by GlobalProperties' odds.
    /// </summary>
    static AdBox.AdBoxType FoundAdBoxType()
    {
        int[] odds = { GlobalProperties.percentOf5minAdbox, GlobalProperties.percentOf30minAdbox, GlobalProperties.percentOf120minAdbox, GlobalProperties.percentOf360minAdbox };
        int roll = Random.Range(0, odds[0] + odds[1] + odds[2] + odds[3]);
        int type = 0;
        while (roll >= odds[type])
        {
            roll -= odds[type++];
        }
        return (AdBox.AdBoxType)type;
    }
}
