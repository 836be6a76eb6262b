/*
 * Shows a pop-up that offers a gift in exchange for watching an ad, and a toast once the gift is
 * granted. AskWantAd stores the yes and no callbacks and opens the window. The button handlers
 * close it and call the stored callback, so AskWantAd must run before either button is pressed.
 */
using UnityEngine;
using System.Collections;

public class FlyItemGiftDialog : MonoBehaviour {

    public delegate void DoNotWantAdEventDelegate();
    public delegate void WantAdEventDelegate();

    public GameObject dialogWindow;
    public tk2dTextMesh dialogTitle;
    public tk2dTextMesh dialogMessage;
    public tk2dSprite dialogGiftImage;
    public KpButton dialogYesButton;
    public KpButton dialogNoButton;

    public KpToast thanksToast;
    public tk2dSprite toastGiftImage;
    

    private WantAdEventDelegate wantAdEventHandler;
    private DoNotWantAdEventDelegate doNotWantAdHandler;
    
    void OnEnable()
    {
        dialogYesButton.OnButtonClick += _OnWatchAdButtonClick;
        dialogNoButton.OnButtonClick += _OnDoNotWatchAdButtonClick;
    }

    void OnDisable()
    {
        dialogYesButton.OnButtonClick -= _OnWatchAdButtonClick;
        dialogNoButton.OnButtonClick -= _OnDoNotWatchAdButtonClick;
    }

    /// <summary>
    /// The window starts hidden and opens only through AskWantAd.
    /// </summary>
    void Start()
    {
        dialogWindow.SetActive(false);
    }

    public void AskWantAd(FlyItemGiftConst gift, WantAdEventDelegate onYes, DoNotWantAdEventDelegate onNo)
    {
        wantAdEventHandler = onYes;
        doNotWantAdHandler = onNo;

        dialogTitle.text = KpLang.Get("FLY_ITEM_GIFT_DIALOG_TITLE");
        dialogMessage.text = string.Format("{0}: {1}", KpLang.Get("REWARD"), gift.ToString());
        dialogGiftImage.SetSprite("fly_item_gift_" + gift.GiftId);

        dialogWindow.SetActive(true);

        // The window scales up from half size to full over 0.5 s with a bounce ease.
        Hashtable ht = new Hashtable();
        ht.Add("x", 0.5f);
        ht.Add("y", 0.5f);
        ht.Add("time", 0.5f);
        ht.Add("easetype", iTween.EaseType.easeOutBounce);

        iTween.ScaleFrom(dialogWindow, ht);
    }

    public void ThanksYouHaveGotGift(FlyItemGiftConst gift)
    {
        thanksToast.ShowTime = 1.5f;
        // Every "_" in the localized text is replaced with the bracketed gift, for example "[name
        // x10]".
        thanksToast.Message = KpLang.Get("GET_RESULT_ITEM_MESSAGE").Replace("_", string.Format("[{0}]", gift.ToString()));
        
        toastGiftImage.SetSprite("fly_item_gift_" + gift.GiftId);

        thanksToast.Show();
    }

    private void _OnWatchAdButtonClick(KpButton button)
    {
        dialogWindow.SetActive(false);
        wantAdEventHandler();
    }

    private void _OnDoNotWatchAdButtonClick(KpButton button)
    {
        dialogWindow.SetActive(false);
        doNotWantAdHandler();
    }
}
