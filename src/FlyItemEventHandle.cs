/*
 * Reacts to a touch on the flying item image. It stops generation, reads which item FlyItemGen
 * last produced, and hands control to the missile shot, the gold mini-game or the gift process.
 * Each of these gets a completion callback that restarts generation.
 */
using UnityEngine;

/// <summary>
/// Take event all fly item touched.
/// </summary>
public class FlyItemEventHandle : MonoBehaviour {

    public FlyItemGen flyItemGen;

    public TamagoSceneController tamagoGame;

    public MissileShot missileShot;
    public GoldCatchGameController goldGame;
    public FlyItemGiftGive flyItemGiftGive;

    public KpTouchableImage flyItemImage;

    private FlyItemConst currFlyItem;
    

    void Awake()
    {
        flyItemGen = GetComponent<FlyItemGen>();
    }

    void OnEnable()
    {
        flyItemImage.OnTouch += _OnFlyItemTouch;
    }

    void OnDisable()
    {
        flyItemImage.OnTouch -= _OnFlyItemTouch;
    }

    private void _OnFlyItemTouch(KpTouchableImage img, Vector2 touch)
    {
        // Generation stops before dispatch so no new item is scheduled while the event runs.
        flyItemGen.StopGen();
        currFlyItem = flyItemGen.CurrentFlyItem;

        if (currFlyItem == FlyItemConst.Missile)
        {
            missileShot.Shot(_OnFlyItemEventHandleComplete);
        }
        else if (currFlyItem == FlyItemConst.Gold)
        {
            goldGame.PlayGame(_OnFlyItemEventHandleComplete);
            // The gold count goes up as the mini-game starts, which feeds FlyItemGen's five-game
            // cap.
            flyItemGen.IncreaseGoldGenCount();
        }
        else if (currFlyItem == FlyItemConst.Gift)
        {
            flyItemGiftGive.DoGiveProcess(_OnFlyItemEventHandleComplete);
        }
    }

    private void _OnFlyItemEventHandleComplete()
    {
        flyItemGen.StartGen();
    }
}
