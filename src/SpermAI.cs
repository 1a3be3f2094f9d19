/*
 * Steers AI sperm through each chunk's ordered AITargets list. Entering a target trigger rotates
 * the parent toward the next target with random jitter. An AI that drifts too far vertically from
 * the player is killed, and one that reaches the egg stops and fades out.
 */
using UnityEngine;
using DG.Tweening;
using BeautifulTransitions.Scripts.Transitions;

public class SpermAI : MonoBehaviour {

	/// <summary>
	/// Both of these fields are updated by each AITarget trigger entered.
	/// </summary>
	public Chunk MyCurrentChunk;
	public GameObject NextAITarget;
	public float MaximumDistanceFromPlayer = 100;
	public float RotateRandomness = 5;
    public bool isAIOn = true;

	protected CarController myCarController;

	// Use this for initialization
	void Awake () {
		myCarController = GetComponentInParent<CarController>();
	}
	
	// Update is called once per frame
	void Update () {
		if(GameLoop.Instance.Player != null)
		{
			// Kills in either direction. With a limit of 100, an AI at y=250 and a player at y=120
			// differ by 130, so the AI dies.
			if(transform.position.y - GameLoop.Instance.Player.transform.position.y > MaximumDistanceFromPlayer ||
				transform.position.y - GameLoop.Instance.Player.transform.position.y < -MaximumDistanceFromPlayer)
			{
                gameObject.GetComponent<Sperm>().KillMe();
            }
		}
	}

	void OnTriggerEnter2D(Collider2D collider)
	{
		if(collider.gameObject.layer == LayerMask.NameToLayer("AITarget"))
		{
			// The chunk is taken from the target's parents, so targets must sit under a Chunk.
			MyCurrentChunk = collider.GetComponentInParent<Chunk>();
			NextAITarget = collider.gameObject;
			TargetNextChunk();
		}

		if(collider.gameObject.layer == LayerMask.NameToLayer("Egg"))
		{
			if(gameObject.GetComponentInParent<CarController>() != null)
			{
				// The parent car's movement is disabled before fading out.
				GetComponentInParent<CarController>().DisableMovement();
			}
			TransitionHelper.TransitionOut(gameObject);
		}
	}

	public void TargetNextChunk()
	{
		if(MyCurrentChunk != null)
		{
			// The entered target's index plus one. A target missing from the list gives -1 + 1 =
			// 0, so the first target is chosen.
			int TargetNextIndex = MyCurrentChunk.AITargets.IndexOf(NextAITarget) + 1;
			if(TargetNextIndex < MyCurrentChunk.AITargets.Count)
			{
				NextAITarget = MyCurrentChunk.AITargets[TargetNextIndex];
				TurnTowards(NextAITarget, RotateRandomness);
			}
			else
			{
				// After the last target nothing is aimed at until the next chunk's target is
				// entered.
				NextAITarget = null;
			}
		}
		else
		{
			Debug.Log("Debug.Log: MyCurrentChunk is null");
		}
	}

	void TurnTowards(GameObject target, float rotateRandomness)
	{
        if (isAIOn) {
            // Aims at NextAITarget, which TargetNextChunk has just set.
            Vector3 diff = NextAITarget.transform.position - gameObject.transform.position;
            diff.Normalize();

            float rot_z = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
            // Subtracting 90 turns the parent's up axis toward the target. The jitter lies between
            // -RotateRandomness and +RotateRandomness degrees: with 5, a random value of 0.75 adds
            // 2.5.
            rot_z = rot_z - 90 + (Random.value * 2 - 1) * rotateRandomness;
            // The rotation is applied to the parent over half a second.
            gameObject.transform.parent.DORotate(new Vector3(0f, 0f, rot_z), 0.5F);
        }
	}
	public void TransitionDebugLog()
	{
		Debug.Log("TransitionComplete");
	}
}
