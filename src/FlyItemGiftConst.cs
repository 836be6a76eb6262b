/*
 * Defines the six gift kinds a fly-item gift can grant. Each has an id, a localized display name
 * and an amount, and giftList collects them for uniform random selection. The names are looked up
 * through KpLang when the static constructor first runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlyItemGiftConst {
    
    public static FlyItemGiftConst Gold;
    public static FlyItemGiftConst DigestPotion;
    public static FlyItemGiftConst EvoPotion;
    public static FlyItemGiftConst OptionChangeCoupon;
    public static FlyItemGiftConst EnchantStone;
    public static FlyItemGiftConst Gem;
    
    public static List<FlyItemGiftConst> giftList;

    static FlyItemGiftConst()
    {
        // GiftId is also the suffix of the sprite name "fly_item_gift_" + id that the dialog and
        // toast display.
        Gold = new FlyItemGiftConst(1, "GOLD", 50000);
        DigestPotion = new FlyItemGiftConst(2, "DIGEST_POTION", 10);
        EvoPotion = new FlyItemGiftConst(3, "EVO_POTION", 5);
        OptionChangeCoupon = new FlyItemGiftConst(4, "CHANGE_OPTION_COUPON", 3);
        EnchantStone = new FlyItemGiftConst(5, "ENCHANT_STONE", 10);
        Gem = new FlyItemGiftConst(6, "GEM", 3);

        List<FlyItemGiftConst> giftList = new List<FlyItemGiftConst>();
        giftList.Add(Gold);
        giftList.Add(DigestPotion);
        giftList.Add(EvoPotion);
        giftList.Add(OptionChangeCoupon);
        giftList.Add(EnchantStone);
        giftList.Add(Gem);
        FlyItemGiftConst.giftList = giftList;
    }

    public int GiftId { get; set; }
    public string GiftName { get; set; }
    public int GiveCount { get; set; }

    public FlyItemGiftConst(int giftId, string langKey, int giveCount)
    {
        this.GiftId = giftId;
        this.GiftName = KpLang.Get(langKey);
        this.GiveCount = giveCount;
    }

    /// <summary>
    /// Produces text like "name x10", which is used in the dialog message and the thanks toast.
    /// </summary>
    public override string ToString()
    {
        return string.Format("{0} x{1}", GiftName, GiveCount);
    }
}
