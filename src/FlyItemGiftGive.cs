/*
 * Runs the gift event. DoGiveProcess picks a gift uniformly at random and asks through
 * FlyItemGiftDialog whether the player will watch an ad. When the ad finishes, the matching GameDB
 * count is increased. Declining, having no ad ready, and finishing the ad each end by calling the
 * stored completion callback.
 */
using UnityEngine;

public class FlyItemGiftGive : MonoBehaviour {

    public delegate void OnGiveCompleteDelegate();

    public FlyItemGiftDialog giftDialog;
    public UserInformationBar userInformationBar;

    public AudioClip giftGetSound;

    private FlyItemGiftConst currGift;
    OnGiveCompleteDelegate onGiveComplete;

    void Start()
    {
        // The ad manager is initialized on Start, before any gift prompt can appear.
        KpUnityAdManager.Init();
    }

    public void DoGiveProcess(OnGiveCompleteDelegate onComplete)
    {
        // The callback is kept so whichever dialog path runs later can resume generation.
        onGiveComplete = onComplete;

        currGift = _ChooseRandom();

        giftDialog.AskWantAd(currGift, _OnUserWantWatchAd, _OnUserDoNotWantWatchAd);
    }

    private FlyItemGiftConst _ChooseRandom()
    {
        // The integer Range excludes its upper bound, so each of the six gifts has an equal
        // chance.
        int coin = Random.Range(0, FlyItemGiftConst.giftList.Count);
        return FlyItemGiftConst.giftList[coin];
    }

    private void _OnUserWantWatchAd()
    {
        // If no ad is ready, a notice is shown and the caller resumes without a gift.
        if (KpUnityAdManager.IsReady() == false)
        {
            KpDialogBox dialog = KpDialogBox.GetDefaultDialog();
            dialog.Layout = KpDialogBox.DialogLayout.OK;
            dialog.Title = KpLang.Get("UNITY_AD_REQUEST_FAIL");
            dialog.Message = KpLang.Get("UNITY_AD_REQUEST_FAIL_MSG");
            dialog.Show();
            onGiveComplete();
        }
        else
        {
            KpUnityAdManager.ShowRewardAd(_OnAdFinished);
        }
    }

    private void _OnUserDoNotWantWatchAd()
    {
        onGiveComplete();
    }

    private void _OnAdFinished()
    {
        // The chosen gift is matched by reference against the static instances to decide which
        // GameDB count receives GiveCount.
        if (currGift == FlyItemGiftConst.Gold)
        {
            GameDB.GoldCount += currGift.GiveCount;
        }
        else if (currGift == FlyItemGiftConst.DigestPotion)
        {
            GameDB.DigestPotionCount += currGift.GiveCount;
        }
        else if (currGift == FlyItemGiftConst.EvoPotion)
        {
            GameDB.EvoPotionCount += currGift.GiveCount;
        }
        else if (currGift == FlyItemGiftConst.OptionChangeCoupon)
        {
            GameDB.ChangeOptionCouponCount += currGift.GiveCount;
        }
        else if (currGift == FlyItemGiftConst.EnchantStone)
        {
            GameDB.EnchantStoneCount += currGift.GiveCount;
        }
        else if (currGift == FlyItemGiftConst.Gem)
        {
            GameDB.GemCount += currGift.GiveCount;
        }

        KpMusicPlayer.Instance.PlaySound(giftGetSound);

        giftDialog.ThanksYouHaveGotGift(currGift);
        // The information bar is refreshed so the new counts show at once.
        userInformationBar.Refresh();

        onGiveComplete(); // callback
    }

}
