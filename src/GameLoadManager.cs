using UnityEngine;

/**
 * 게임 상태 관련해서 전역처럼 쓰이는 관리를 담당하는 매니저
 */
public class GameLoadManager {

    /**
     * 게임 리소스 로드
     */
    public static void Load()
    {
        // 특별히 할 일은 없음
        KpLog.DEPRECATED_Info("* Game resource loading is complete.");
    }
}
