/*
 * Computes missile power from an egg goal count and option multipliers, then plays the missile
 * animation. When the animation ends, it calls the caller's callback and damages the egg. Init
 * must run before Shot so that MissilePower is set.
 */
using UnityEngine;

public class MissileShot : MonoBehaviour 
{
	private const float MISSILE_POWER_WEIGHT = 0.05f;

	public delegate void OnShotCompleteDelegate();

	public MissileAnimation missileAnimation;
	public EggHitHandler eggHitHandle;

	private OnShotCompleteDelegate onShotComplete = null;

	public int MissilePower { get; set; }

	public void Init(int eggGoalCount, Monster pet)
	{
		// Power is 5% of the goal, truncated, so a goal of 200 gives 10.
		MissilePower = (int)(eggGoalCount * MISSILE_POWER_WEIGHT);
		_ApplySpecialOption(pet);
	}
	
	public void Shot(OnShotCompleteDelegate callback)
	{
		onShotComplete = callback;
		missileAnimation.Play(MissilePower, _OnAnimationComplete);
	}

	void _OnAnimationComplete()
	{
		if(onShotComplete != null)
		{ 
			onShotComplete();
		}

		// The egg is hit only if the scene is still in TAMAGO_GAME when the animation ends, and
		// only after the callback has run.
		if(TamagoSceneController.GetGameStatus() == TamagoSceneController.GameStatus.TAMAGO_GAME)
			eggHitHandle.HitEgg(MissilePower, 0, Vector3.zero, false);
	}

	void _ApplySpecialOption(Monster pet)
	{
		int org_power = MissilePower;

		// equipment option
		Equipment[] eqs = GameUser.GetPaidEquipments();
		float eq_att_per = 1f;
		// Multipliers from all paid equipment with the missile option are multiplied together.
		for (int i = 0; i < eqs.Length; i++)
		{
			if(eqs[i].option.is_missile_power_option)
				eq_att_per *= eqs[i].option.CalcOptionValue(0);
		}

		// pet option
		float pet_att_per = 1f;
		if (pet.option.is_missile_power_option)
			pet_att_per = pet.option.CalcOptionValue(0);

		// For example, 10 × 1.2 × 1.5 = 18. Convert.ToInt32 rounds to the nearest integer, with
		// halves going to even.
		MissilePower = System.Convert.ToInt32(org_power * eq_att_per * pet_att_per);

		if (KpWinLog.Enabled)
		{
			KpWinLog.AddLine(string.Format("{0}>> Option applied. MissilePower={1} (basic={2} x pet={3} x equipments={4})",
				GetType().ToString(), MissilePower, org_power, pet_att_per, eq_att_per));
		}
	}
}
