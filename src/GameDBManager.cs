using System;
using UnityEngine;

/**
 * 게임 DB를 초기화, 마이그레이션 작업 등을 수행하는 매니저
 */ 
public class GameDBManager
{
    /**
     * 게임 DB 초기화 및 기타 작업 수행
     */
    public static void RevisionGameDB()
    {
        // The order matters: both migrations compare against LastAppVersion, so it is only updated
        // after they run.
        WriteDBForFirstUser();
        MigrationBeforeVer19();
        MigrationBeforeVer21();
        UpdateAppVersion();
        UpdateGameVisiteDay();
    }

    /** 
     * 앱 버전
     */
    static void UpdateAppVersion ()
    {
        GameDB.LastAppVersion = AppInfo.APP_VERSION_CODE;
    }

    /**
     * 게임 실행 일수 업데이트
     */
    static void UpdateGameVisiteDay ()
    {
        // Visit days are counted once per calendar day, however often the game starts that day.
        bool is_same_day = GameDB.LastGameVisitDateTime.IsSameDay(DateTime.Now);
        if ( ! is_same_day )
        {
            GameDB.GameVisitDay++;
            GameDB.LastGameVisitDateTime = DateTime.Now;
            
            GA.API.Design.NewEvent("GameVisit:Day" + GameDB.GameVisitDay);
        }
    }


    /**
     * 신규 유저를 위한 초기 DB 쓰기 작업
     */
    static void WriteDBForFirstUser ()
    {
        // Every user must own monster 1 so there is a pet to start with; it is given only when
        // none is owned.
        if ( Monster.GetCaptureCount(Monster.DEFAULT_PET_ID) <= 0 )
        {
            Monster.SetCaptureCount(Monster.DEFAULT_PET_ID,1);   // 펫 초기화에 사용되는 돌돌이 로드..
            KpLog.DEPRECATED_Info("- 기본 펫 용 돌돌이 1마리 증정됨.");
        }
    }


    /** 
     * 펫이 장착한 장비 옵션을 유저 장비로 옮기고, 다른 몬스터가 장착한 장비는 옵션 변경 쿠폰으로 보상함.
     */
    static void MigrationBeforeVer19 ()
    {
        // Runs for saves last opened at version 19 or below, and on every start in test mode,
        // where coupons are granted again each time.
        if ( GameDB.LastAppVersion <= 19 || AppInfo.IS_TEST_MODE )
        {
            // 먼저 펫이 장착한 장비를 LocalDB에 복사
            int pet_id = Monster.PetId;
            Monster pet_mon = new Monster(pet_id);
            // The pet's three equipment slots are copied to the user's own slots 1 to 3.
            for ( int slot=1; slot<=3; slot++ )
            {
                // Empty slots read as 0 and are copied as 0 as well.
                int opt_id = KpDB.ReadInt("mon_" + pet_id + "_equip_" + slot + "_option_id");
                GameDB.WriteEquipmentOptionId(slot, opt_id);
            }

            //그외 몬스터가 장착한 장비 갯수 계산..
            int max_mon_id = MonsterConst.const_table.Count;
            int cnt = 0;
            for ( int id=1; id<=max_mon_id; id++ )
            {
                if ( id != pet_id )
                {
                    for ( int slot=1; slot<=3; slot++ )
                    {
                        int opt_id = KpDB.ReadInt("mon_" + id + "_equip_" + slot + "_option_id");
                        if ( opt_id != 0 )
                            cnt++;
                    }
                }
            }
            // Each equipped item on a monster other than the pet is worth two coupons; for 3 such
            // items, 6 coupons.
            cnt *= 2; // 장비 하나당 쿠폰 두개 지급
            GameDB.ChangeOptionCouponCount += cnt;
            KpLog.DEPRECATED_Info("* DB Migration for ver 19. Give option change " + cnt + " coupons!");
        }

    }

    static void MigrationBeforeVer21 ()
    {
        int max_mon_id = MonsterConst.const_table.Count;
        // Monster 0 is not covered by the ver 19 loop, which starts at id 1.
        if ( GameDB.LastAppVersion <= 21 || AppInfo.IS_TEST_MODE )
        {
            // 0번 몬스터가 장착한 장비를 유저에게 지급
            int mon_id = 0;
            for ( int slot=1; slot<=3; slot++ )
            {
                int opt_id = KpDB.ReadInt("mon_" + mon_id + "_equip_" + slot + "_option_id");
                // Only filled slots overwrite the user's slot, so empty ones keep what the ver 19
                // step wrote.
                if ( opt_id != 0 )
                {
                    GameDB.WriteEquipmentOptionId(slot, opt_id);
                    KpLog.DEPRECATED_Info("* DB Migration for ver 21. Give mon0's equipment to user. equip id:" + slot + ", opt id:" + opt_id);
                }
            }
        }
    }

}
