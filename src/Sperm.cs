/*
 * Body logic shared by the player and AI sperm, told apart by their parent's "Player" tag. It
 * records the last three checkpoints passed and dies on wall contact. A player death goes to
 * GameLoop, while an AI death removes and destroys its parent. Engine force is derived from the
 * value captured in Awake: a speed-up multiplier applies while active, and a streak multiplier
 * stacks on top of it.
 */
using System.Collections.Generic;
using UnityEngine;

public class Sperm : MonoBehaviour {

	public GameObject player;
	public GameObject DeathParticle;
	public GameObject RespawnParticle;
	public float RespawnParticleZOffset = 50;
	/// <summary>
	/// These three fields form a shift history, newest first.
	/// </summary>
	public GameObject MyLastCheckPoint;
	public GameObject MyPreviousLastCheckPoint;
	public GameObject MyPreviousPreviousLastCheckPoint;
	public GameObject StreakParticles;
	public GameObject Pacifier;
	public GameObject RandomizedPacifier;
	public int TotalCheckpoints;
	public bool isSpeedUp;
	/// <summary>
	/// Base force for every speed change, captured once in Awake, so tuning changed later is not
	/// picked up.
	/// </summary>
	protected float originalEngineForce;
	protected float SpeedUpMultiplier = 1.1f;
	protected float ExtraSpeedMultiplier = 1f;
	protected float StreakSpeedMultiplier = 1.2f;

	// Use this for initialization
	void Awake () {
		if(Pacifier!=null)
		{
			// Pacifier uses the current choice, while RandomizedPacifier picks any entry from the
			// list.
			Pacifier.GetComponent<SpriteRenderer>().sprite = TadpolesManager.Instance.CurrentPacifier;
		}

		if(RandomizedPacifier!=null)
		{
			RandomizedPacifier.GetComponent<SpriteRenderer>().sprite = TadpolesManager.Instance.Pacifiers[Random.Range(0,TadpolesManager.Instance.Pacifiers.Count)];
        }
		// Requires a parent. The player's sprites move to the "Player" sorting layer.
		if (gameObject.transform.parent.gameObject.tag == "Player") {
			SpriteRenderer[] sprites = gameObject.transform.parent.gameObject.GetComponentsInChildren<SpriteRenderer> ();
			foreach (SpriteRenderer SR in sprites) {
				SR.sortingLayerName = "Player";
			}

		}
		originalEngineForce = GetComponentInParent<CarController>().MaximumEngineForce;
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void OnTriggerEnter2D(Collider2D collider)
	{
		if(collider.gameObject.layer == LayerMask.NameToLayer("Checkpoint"))
		{
			// Each checkpoint shifts the history down one slot, dropping the oldest.
			MyPreviousPreviousLastCheckPoint = MyPreviousLastCheckPoint;
			MyPreviousLastCheckPoint = MyLastCheckPoint;
			MyLastCheckPoint = collider.gameObject;
			TotalCheckpoints++;
		}
	}

	void OnCollisionEnter2D(Collision2D collsion)
	{
		Collider2D col = collsion.collider;
		if(col.gameObject.layer == LayerMask.NameToLayer("Wall"))
		{
			KillMe();
		}
	}

    public void KillMe() {
        Instantiate(DeathParticle, transform.position, transform.rotation);
		// The object named player is hidden before either death path runs.
		player.SetActive(false);
			
		if(gameObject.transform.parent.gameObject.tag == "Player")
		{
			KillPlayer();
		}
		else
		{            
            // AI bodies are removed from the tracking list before their parent is destroyed.
            if (AITadpoleManager.Instance.AITadpoles.Contains(gameObject.transform.parent.gameObject)) {
                AITadpoleManager.Instance.Remove(gameObject.transform.parent.gameObject);
            }               
            Destroy(gameObject.transform.parent.gameObject);
        }
    }

	private void KillPlayer()
	{
		GameLoop.Instance.OnPlayerKilled();          
    }

	public void RespawnEffect()
	{
		// The particle is placed at this position with RespawnParticleZOffset as z, using
		// GameManager's rotation.
		Instantiate(RespawnParticle,new Vector3(transform.position.x,transform.position.y,RespawnParticleZOffset), GameFramework.GameObjects.Components.Singleton<GameFramework.GameStructure.GameManager>.Instance.transform.rotation);
	}

	/// <summary>
	/// Sets the streak factor, then reapplies the force; it takes effect only while a speed-up is
	/// active.
	/// </summary>
	public void MultiplierToggle(bool toggle)
	{
		if(toggle)
		{
			ExtraSpeedMultiplier = StreakSpeedMultiplier;
			SpeedUpgradeOrDowngrade(true);
		}
		else
		{
			ExtraSpeedMultiplier = 1f;
			SpeedUpgradeOrDowngrade(false);
		}
	}

	/// <summary>
	/// With base 130, a speed-up gives 130 × 1.1 × 1 = 143, or 171.6 during a streak. Turning off
	/// restores 130 whatever the streak.
	/// </summary>
	public void SpeedUpToggle(bool toggle)
	{
		isSpeedUp = toggle;
		CarController carController = GetComponentInParent<CarController>();
		if(toggle)
		{
			if(carController != null)
			{
				GetComponentInParent<CarController>().MaximumEngineForce = originalEngineForce * SpeedUpMultiplier * ExtraSpeedMultiplier;
			}
		}
		else
		{
			if(carController != null)
			{
				GetComponentInParent<CarController>().MaximumEngineForce = originalEngineForce;
			}
		}
	}

	/// <summary>
	/// Ending a streak during a speed-up drops 171.6 back to 143. Without a speed-up, nothing
	/// changes.
	/// </summary>
	public void SpeedUpgradeOrDowngrade(bool toggle)
	{
		if (toggle) {
			if (isSpeedUp && GetComponentInParent<CarController> () != null) {
				GetComponentInParent<CarController> ().MaximumEngineForce = originalEngineForce * SpeedUpMultiplier * ExtraSpeedMultiplier;
			}
		} else {
			if (isSpeedUp && GetComponentInParent<CarController> () != null) {
				GetComponentInParent<CarController> ().MaximumEngineForce = originalEngineForce * SpeedUpMultiplier;
			}
		}
	}

	public void StreakEffect()
	{
		if(StreakParticles != null)
		{
			StreakParticles.SetActive(true);
		}
	}

	public void EndStreakEffect()
	{
		if(StreakParticles != null)
		{
			StreakParticles.SetActive(false);
		}
	}
}
