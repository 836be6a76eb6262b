/*
 * Spawns fly items on a repeating timer. StartGen schedules _Gen every three seconds through
 * KpTimer. Each tick picks an item by weighted chance from FlyItemConst and passes it to
 * FlyItemMotion, which flies it unless it is None. InitForNewGame applies the pet and equipment
 * weight changes. A static counter caps gold mini-games at five, and reaching the cap moves Gold's
 * weight to None and Missile.
 */
using UnityEngine;

[RequireComponent(typeof(KpTimer))]
public class FlyItemGen : MonoBehaviour {

    const int GOLD_GAME_MAX_CNT_PER_TAMAGO_GAME = 5;
    const float GEN_INTERVAL_SEC = 3f;

    public FlyItemMotion flyItemMotion;
    
    [Header("Test")]
    public bool testOnlyGen;
    public int testOnlyGenFlyItemIDX;

    private KpTimer timer;
    private bool isGenRunning;

    /// <summary>
    /// This is static, so the count is shared by all instances and returns to zero only through
    /// ClearGoldGenCount.
    /// </summary>
    private static int _goldGameGenCount = 0;
    private int GoldGameGenCount
    {
        get { return _goldGameGenCount; }
        set
        {
            // The setter clamps the count to the cap, so it never exceeds five.
            _goldGameGenCount = (value > GOLD_GAME_MAX_CNT_PER_TAMAGO_GAME) ? GOLD_GAME_MAX_CNT_PER_TAMAGO_GAME : value;
            if (KpWinLog.Enabled)
            {
                KpWinLog.AddLine(string.Format("FlyItem>> Current gold game count is {0}/{1}", _goldGameGenCount, GOLD_GAME_MAX_CNT_PER_TAMAGO_GAME));
            }
        }
    }

    public FlyItemConst CurrentFlyItem { get; set; }

    void Awake()
    {
        timer = GetComponent<KpTimer>();
    }    

    public void InitForNewGame(Monster pet)
    {
        FlyItemConst.ApplySpecialOptions(pet);
        flyItemMotion.NewGame();

        if (KpWinLog.Enabled)
        {
            KpWinLog.AddLine(string.Format("FlyItem>> Current gold game count is {0}/{1}", _goldGameGenCount, GOLD_GAME_MAX_CNT_PER_TAMAGO_GAME));
        }
    }

    public void StartGen()
    {
        // The guard keeps a second looping timer from being scheduled while one is already
        // running.
        if (isGenRunning == false)
        {
            isGenRunning = true;
            timer.CallMeAfter(GEN_INTERVAL_SEC, _Gen, isLooping:true);
        }
    }

    public void StopGen()
    {
        timer.Stop();
        isGenRunning = false;
    }

    public void IncreaseGoldGenCount()
    {
        if (GoldGameGenCount < GOLD_GAME_MAX_CNT_PER_TAMAGO_GAME)
        {
            GoldGameGenCount++;
            if (GoldGameGenCount == GOLD_GAME_MAX_CNT_PER_TAMAGO_GAME)
            {
                _DoNotGenGoldFlyItem();
            }
        }
    }

    public void ClearGoldGenCount()
    {
        GoldGameGenCount = 0;
    }

    private void _Gen()
    {
        // In test mode the index picks straight from DefinedFlyItems: 0 None, 1 Missile, 2 Gold, 3
        // Gift.
        if (AppInfo.IS_TEST_MODE && testOnlyGen)
        {
            CurrentFlyItem = FlyItemConst.DefinedFlyItems[testOnlyGenFlyItemIDX];
        }
        else
        {
            CurrentFlyItem = _ChooseRandom();
        }

        flyItemMotion.SetFlyItem(CurrentFlyItem);

        if (CurrentFlyItem != FlyItemConst.None)
        {
            flyItemMotion.Fly();
        }
    }

    /// <summary>
    /// Draws a number in [0, sum) and walks the list, subtracting each weight until the number
    /// falls below one. With weights 31, 32, 32, 5 and a draw of 70: 70 ≥ 31 leaves 39, 39 ≥ 32
    /// leaves 7, and 7 &lt; 32 picks Gold. If nothing matches, the result is None.
    /// </summary>
    private FlyItemConst _ChooseRandom()
    {
        float sum = 0f;
        for (int ii = 0; ii < FlyItemConst.DefinedFlyItems.Count; ii++)
        {
            sum += FlyItemConst.DefinedFlyItems[ii].CurrChance;
        }

        float coin = Random.value * sum;

        FlyItemConst itemLot = FlyItemConst.None;
        for (int ii = 0; ii < FlyItemConst.DefinedFlyItems.Count; ii++)
        {
            FlyItemConst item = FlyItemConst.DefinedFlyItems[ii];
            if (coin < item.CurrChance)
            {
                itemLot = item;
                break;
            }

            coin -= item.CurrChance;
        }

        return itemLot;
    }


    private void _DoNotGenGoldFlyItem()
    {
        // Gold's weight is added to both None and Missile, so the total grows. For example,
        // 31/32/32/5 becomes 63/64/0/5, summing to 132, which _ChooseRandom handles by drawing
        // against the sum.
        float goldChance = FlyItemConst.Gold.CurrChance;
        FlyItemConst.Gold.CurrChance = 0f;
        FlyItemConst.None.CurrChance += goldChance;
        FlyItemConst.Missile.CurrChance += goldChance;

        if (KpWinLog.Enabled)
        {
            KpWinLog.AddLine(string.Format("FlyItem>> Do not gen gold. Now data-->(None={0}%, Missile={1}, Gold={2}, Gift={3})", 
                FlyItemConst.None.CurrChance,
                FlyItemConst.Missile.CurrChance, 
                FlyItemConst.Gold.CurrChance, 
                FlyItemConst.Gift.CurrChance));
        }
    }

}
