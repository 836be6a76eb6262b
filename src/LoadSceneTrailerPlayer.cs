using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/**
 * 로딩화면에서 트레일러 / 인트로 화면을 플레이 하는 클래스 
 */
public class LoadSceneTrailerPlayer : MonoBehaviour {

    [Header("Setting")]
    public float companyTrailerPlayTime = 3.0f;     // 회사 트레일러(광고): 플레이 타임
    public float gameTrailerPlayTime = 3.3f;       // 회사 트레일러(광고) 이후 화면에 보이는 게임 트레일러(+인트로): 플레이 타임


    [Header("Scripts")]
    public LoadSceneController loadSceneController;

    [Header("Scene objects")]
    public GameObject ralritraTrailWindow;      // 회사 트레일러 화면
    public GameObject droppingMonstersView;     // 몬스터가 떨어지는 화면
    public GameObject[] droppingMonsters;       // 게임에 나오는 몬스터 3단 오브젝트
    public AudioClip introSound;

    private Dictionary<string,ParticleSystem> droppingMonsterPSys;  // 몬스터명 - particle system 매핑 테이블
    private Dictionary<string,KpAction> colorToActions;             // 몬스터명 - 애니메이션(color_to) 매핑 테이블


    /**
     * 트레일러/인트로 시작
     */
    public void PlayAsync()
    {
        StartCoroutine(Co_PlayTrailer());
    }

    /**
     * 트레일러 플레이 코루틴
     */
    IEnumerator Co_PlayTrailer ()
    {
        // 회사 트레일러
        ralritraTrailWindow.SetActive(true);
        // The company trailer runs for a fixed time before the monster intro starts.
        yield return new WaitForSeconds(companyTrailerPlayTime);
        ralritraTrailWindow.SetActive(false);

        // 몬스터 떨어지는 이펙트
        droppingMonsterPSys = new Dictionary<string, ParticleSystem>();
        // Both maps are keyed by object name, so the monster objects must have distinct names or
        // Add throws.
        colorToActions = new Dictionary<string, KpAction>();
        droppingMonstersView.gameObject.SetActive(true);
        foreach ( GameObject mon in droppingMonsters )
        {
            Transform itemSetGo = mon.transform.GetChild(0);
            droppingMonsterPSys.Add(mon.name, itemSetGo.GetComponent<ParticleSystem>());
            colorToActions.Add(mon.name, KpAction.GetAnimation(mon, "color_to"));

            // Each monster's color change and particles start when its own move animation ends.
            KpAction.GetAnimation(mon, "move_from").Play(OnMonsterMoveFromActionComplete);
        }

        //인트로 사운드 재생
        KpMusicPlayer.Instance.PlaySound(introSound);
        
        yield return new WaitForSeconds(gameTrailerPlayTime);
        // The loading controller is told after the game trailer time, independent of whether the
        // animations have finished.
        loadSceneController.OnTrailerPlayComplete();
    }

    // 몬스터가 이동을 마치면 색상 변경 애니메이션과 파티클 이펙트를 재생
    void OnMonsterMoveFromActionComplete ( KpAction action )
    {
        // Looks up by the action's name, so the action must carry the same name as its monster
        // object.
        colorToActions[action.name].Play(null);
        ParticleSystem pSys = droppingMonsterPSys[action.name];
        pSys.Play();
    }

}
