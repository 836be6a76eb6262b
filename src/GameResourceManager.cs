/*
 * Keeps static pools of prefab instances loaded from Resources. Stage backgrounds and eggs are
 * keyed by stage id and loaded on first request. Drop golds, hit and gold particle effects, and
 * score text meshes are fixed-size pools filled once by PreLoadTamagoSceneResources. Every
 * instance is created inactive and kept across scene loads. The Next and GetDropGold accessors
 * activate what they hand out, and nothing here deactivates it again. The pools are static, so
 * they outlive this component and any one scene.
 */
using UnityEngine;

public class GameResourceManager : MonoBehaviour {
	private const string STAGE_RES_PATH = "StageBackgrounds/Stage";
	private const string EGG_RES_PATH = "Eggs/Egg";
	
	private const string HIT_FX_RES_PATH = "ParticleSystems/normalTouchParticleSystem";
	private const string BONUS_HIT_FX_RES_PATH = "ParticleSystems/bonusHitParticleSystem";
	private const string HIT_TMESH_RES_PATH = "ParticleSystems/touchCountFxText";

	private const string DROP_GOLD_RES_PATH = "GoldCatchGame/DropGold";
	private const string GOLD_FX_RES_PATH = "GoldCatchGame/DropGoldFx";
	private const string GOLD_TMESH_RES_PATH = "GoldCatchGame/DropGoldScoreText";
	
	/// <summary>
	/// These counts fix how many instances of each kind the preload creates.
	/// </summary>
	private const int HIT_FX_SPAWN_CNT			= 20;
	private const int BONUS_HIT_FX_SPAWN_CNT	= 10;
	private const int HIT_TMESH_SPAWN_CNT		= 20;

	private const int DROP_GOLD_SPAWN_CNT	= 50;
	private const int GOLD_FX_SPAWN_CNT		= 20;
	private const int GOLD_TMESH_SPAWN_CNT	= 20;
	
	public static KpPool<int, GameObject> stages = new KpPool<int, GameObject>(); 
	public static KpPool<int, GameObject> eggs = new KpPool<int, GameObject>();
	public static KpPool<int, DropGold> golds = new KpPool<int, DropGold>();

	public static KpPool<int, ParticleSystem> hit_fx = new KpPool<int, ParticleSystem>();
	public static KpPool<int, ParticleSystem> bonus_hit_fx = new KpPool<int, ParticleSystem>();
	public static KpPool<int, ParticleSystem> gold_fx = new KpPool<int, ParticleSystem>();
	
	public static KpPool<int, tk2dTextMesh> hit_tmesh = new KpPool<int, tk2dTextMesh>();
	public static KpPool<int, tk2dTextMesh> gold_tmesh = new KpPool<int, tk2dTextMesh>();
	
	/// <summary>
	/// DontDestroyOnLoad keeps the instance across scene changes, and SetActive(false) keeps it
	/// hidden until an accessor hands it out.
	/// </summary>
	private static GameObject Spawn(string res_path) {
		Object prefab = Resources.Load(res_path);
		if (prefab == null) {
			Debug.LogError("* Can not find : " + res_path);
		}
		GameObject g = Instantiate(prefab) as GameObject;
		DontDestroyOnLoad(g);
		g.SetActive(false);
		return g;
	}


	public static void PreLoadStages() {
		// Fills only when the pool is empty, so repeated calls do nothing. It loads ids 1 through
		// the table's count, which relies on stage ids being numbered from 1 without gaps.
		if (stages.Count <= 0) {
			for (int i=1; i <= Stage.stage_table.Count; ++i) {
				AddStage(i);
			}
		}
	}

	public static void PreLoadTamagoSceneResources() {
		// Each pool is filled only while empty, so calling this on every scene entry does not
		// duplicate instances. Pool keys run from 0 to count - 1.
		if (golds.Count <= 0) {
			for (int i=0; i < DROP_GOLD_SPAWN_CNT; ++i) {
				DropGold g = Spawn(DROP_GOLD_RES_PATH).GetComponent<DropGold>();
				// Object names count from 1, while pool keys count from 0.
				g.gameObject.name = "DropGold " + (i+1);
				golds.Add(i, g);
			}
			KpLog.DEPRECATED_Info("* pre load " + golds.Count + " drop golds");
		}
		
		if (hit_fx.Count <= 0) {
			for (int i=0; i < HIT_FX_SPAWN_CNT; ++i) {
				hit_fx.Add(i, Spawn(HIT_FX_RES_PATH).GetComponent<ParticleSystem>());
			}
			KpLog.DEPRECATED_Info("* pre load " + hit_fx.Count + " hit fx");
		}
		
		if (bonus_hit_fx.Count <= 0) {
			for (int i=0; i < BONUS_HIT_FX_SPAWN_CNT; ++i) {
				bonus_hit_fx.Add(i, Spawn(BONUS_HIT_FX_RES_PATH).GetComponent<ParticleSystem>());
			}
			KpLog.DEPRECATED_Info("* pre load " + bonus_hit_fx.Count + " bonus hit fx");
		}

		if (gold_fx.Count <= 0) {
			for (int i=0; i < GOLD_FX_SPAWN_CNT; ++i) {
				gold_fx.Add(i, Spawn(GOLD_FX_RES_PATH).GetComponent<ParticleSystem>());
			}
			KpLog.DEPRECATED_Info("* pre load " + gold_fx.Count + " gold fx");
		}
		
		if (hit_tmesh.Count <= 0) {
			for (int i=0; i < HIT_TMESH_SPAWN_CNT; ++i) {
				hit_tmesh.Add(i, Spawn(HIT_TMESH_RES_PATH).GetComponent<tk2dTextMesh>());
			}
			KpLog.DEPRECATED_Info("* pre load " + hit_tmesh.Count + " hit tmesh");
		}

		if (gold_tmesh.Count <= 0) {
			for (int i=0; i < GOLD_TMESH_SPAWN_CNT; ++i) {
				gold_tmesh.Add(i, Spawn(GOLD_TMESH_RES_PATH).GetComponent<tk2dTextMesh>());
			}
			KpLog.DEPRECATED_Info("* pre load " + gold_tmesh.Count + " hit tmesh");
		}

	}
	
	private static void AddStage(int stage_id) {
		// The key check keeps a second call from loading and adding a duplicate instance.
		if (!stages.ContainsKey(stage_id)) {
			stages.Add(stage_id, Spawn(STAGE_RES_PATH + stage_id));
			KpLog.DEPRECATED_Info("* load stage_" + stage_id);
		}
	}
	
	private static void AddEgg(int stage_id) {
		if (!eggs.ContainsKey(stage_id)) {
			eggs.Add(stage_id, Spawn(EGG_RES_PATH + stage_id));
			KpLog.DEPRECATED_Info("* load egg_" + stage_id);
		}
	}
	
	public static GameObject GetStage(int stage_id) {
		// Loads on first request. Unlike the Next accessors, this returns the instance without
		// activating it.
		if (!stages.ContainsKey(stage_id)) {
			AddStage(stage_id);
		}
		return stages.Get(stage_id);
	}
	
	public static GameObject GetEgg(int stage_id) {
		if (!eggs.ContainsKey(stage_id)) {
			AddEgg(stage_id);
		}
		return eggs.Get(stage_id);		
	}
	
	public static DropGold GetDropGold(int idx) {
		// Only a found instance is activated, and a null result is passed through unchanged.
		DropGold g = golds.Get(idx);
		if (g != null) {
			g.gameObject.SetActive(true);
		}
		return g;
	}

	public static DropGold NextDropGold() {
		DropGold g = golds.Next();
		if (g != null) {
			g.gameObject.SetActive(true);
		}
		return g;
	}

	public static ParticleSystem NextHitFx() {
		ParticleSystem fx = hit_fx.Next();
		if (fx != null) {
			fx.gameObject.SetActive(true);
		}
		return fx;
	}

	public static ParticleSystem NextBonusHitFx() {
		ParticleSystem fx = bonus_hit_fx.Next();
		if (fx != null) {
			fx.gameObject.SetActive(true);
		}
		return fx;
	}

	public static ParticleSystem NextGoldFx() {
		ParticleSystem fx = gold_fx.Next();
		if (fx != null) {
			fx.gameObject.SetActive(true);
		}
		return fx;
	}

	public static tk2dTextMesh NextHitTmesh() {
		tk2dTextMesh tmesh = hit_tmesh.Next();
		if (tmesh != null) {
			tmesh.gameObject.SetActive(true);
		}
		return tmesh;
	}
	
	public static tk2dTextMesh NextGoldTmesh() {
		tk2dTextMesh tmesh = gold_tmesh.Next();
		if (tmesh != null) {
			tmesh.gameObject.SetActive(true);
		}
		return tmesh;
	}
}
