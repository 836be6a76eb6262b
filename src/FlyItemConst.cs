/*
 * Holds the four fly-item kinds as shared static instances, each with a spawn weight.
 * DefinedFlyItems keeps them in a fixed order, and FlyItemGen walks that order for its weighted
 * pick. Each item has a base weight and a current weight. ApplySpecialOptions resets the current
 * weights, then moves chance from None to Missile or Gold according to the pet's option and each
 * equipment option.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlyItemConst {
    
    public static List<FlyItemConst> DefinedFlyItems;

    public static FlyItemConst None;
    public static FlyItemConst Missile;
    public static FlyItemConst Gold;
    public static FlyItemConst Gift;

    static FlyItemConst()
    {
        // The base weights add up to 100 (31 + 32 + 32 + 5), so they read as percentages.
        None    = new FlyItemConst("안나옴", 31);
        Missile = new FlyItemConst("미사일", 32);
        Gold    = new FlyItemConst("골드게임", 32);
        Gift    = new FlyItemConst("선물상자", 5);

        List<FlyItemConst> _definedFlyItems = new List<FlyItemConst>();
        _definedFlyItems.Add(None);
        _definedFlyItems.Add(Missile);
        _definedFlyItems.Add(Gold);
        _definedFlyItems.Add(Gift);
        DefinedFlyItems = _definedFlyItems;
    }
    
    public float baseChance;

    public string DebugName { get; set; }
    public float CurrChance { get; set; }

    public FlyItemConst(string debugName, int baseChance)
    {
        this.DebugName = debugName;
        this.baseChance = baseChance;
        Init();
    }

    /// <summary>
    /// Restores the current weight to the base, so adjustments from an earlier game do not pile up.
    /// </summary>
    public void Init()
    {
        this.CurrChance = this.baseChance;
    }

    public override string ToString()
    {
        return string.Format("FlyItem({0}) base={1}% --> curr={2}%", DebugName, baseChance, CurrChance);
    }

    public static void ApplySpecialOptions(Monster pet)
    {
        // 초기화
        for (int ii = 0; ii < DefinedFlyItems.Count; ii++)
        {
            DefinedFlyItems[ii].Init(); // 먼저 모두 초기화
        }
        
        // 펫 옵션에 의한 확률 조절
        FlyItemConst targetItem = null;
        // The missile option is checked first, so an option flagged for both only adds to Missile.
        if (pet.option.is_fly_item_missile_option)
        {
            targetItem = FlyItemConst.Missile;
        }
        else if (pet.option.is_fly_item_gold_option)
        {
            targetItem = FlyItemConst.Gold;
        }

        if (targetItem != null)
        {
			float probPercent = pet.option.CalcOptionValue(0); // 0: effect value
            // Chance moves from None to the target, which keeps the total unchanged. For example,
            // an option value of 10 turns None 31 and Missile 32 into 21 and 42.
            FlyItemConst.None.CurrChance -= probPercent;
            targetItem.CurrChance += probPercent;
        }

        // 장비에 의한 확률 조절
        List<Equipment> equipmentList = GameUser.DEPRECATED_GetEquipmentList();
        // Each equipment item applies its own shift, so several matching items stack on top of the
        // pet's shift.
        for (int ii = 0; ii < equipmentList.Count; ii++)
        {
            targetItem = null;
            Equipment anEquipment = equipmentList[ii];
            if (anEquipment.option.is_fly_item_missile_option)
            {
                targetItem = FlyItemConst.Missile;
            }
            else if (anEquipment.option.is_fly_item_gold_option)
            {
                targetItem = FlyItemConst.Gold;
            }

            if (targetItem != null)
            {
				float probPercent = anEquipment.option.CalcOptionValue(0); // 0: effect value
                FlyItemConst.None.CurrChance -= probPercent;
                targetItem.CurrChance += probPercent;
            }
        }

        if (KpWinLog.Enabled)
        {
            KpWinLog.AddLine(string.Format("FlyItem>> Option applied. None={0}%, Missile={1}%, Gold={2}%, Gift={3}%", None.CurrChance, Missile.CurrChance, Gold.CurrChance, Gift.CurrChance));
        }
    }
}
