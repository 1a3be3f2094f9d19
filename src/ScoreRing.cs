/*
 * Handles a score ring that the player passes through. Init resets the marks, fills in defaults
 * from TweakManager, moves the sprites onto the Player sorting layer and spawns an arrows prefab
 * as a child. Activate rewards a centre pass or penalises a miss through GameLoop, adds a point
 * either way, then grows the ring and fades it out.
 */
using UnityEngine;
using BeautifulTransitions.Scripts.Transitions;

public class ScoreRing : MonoBehaviour
{
	public GameObject MarkLeft;
	public GameObject MarkRight;

	public Sprite OriginalSprite;
	public Sprite ActivatedSprite;

	public GameObject Particle;
    public GameObject Particle2;
    public GameObject Particle3;

    public GameObject MissedParticle;

    public GameObject OutsideCollider;
    public GameObject RingCollider;

	protected bool isActivated = false;

	public float SizeUpMultiplier = 1.5f;

    public GameObject ArrowsGO;

    void Start()
	{
		Init();
	}

	void Update()
	{
	}

	public void Init()
	{
		isActivated = false;

		if (MarkLeft != null && MarkRight != null)
		{
			MarkLeft.GetComponent<SpriteRenderer>().sprite = OriginalSprite;
			MarkRight.GetComponent<SpriteRenderer>().sprite = OriginalSprite;
		}

        if(MissedParticle == null)
        {
            MissedParticle = TweakManager.Instance.RingMissedParticles;
        }

        // The search also covers this object itself. Only the first renderer returned gets sorting
        // order 10, and all of them move to the Player sorting layer.
        SpriteRenderer[] renderers = gameObject.GetComponentsInChildren<SpriteRenderer>();

        foreach (SpriteRenderer renderer in renderers)
        {
            if (System.Array.IndexOf(renderers, renderer) == 0)
            {
                renderer.sortingOrder = 10;
            }

            renderer.sortingLayerName = "Player";
        }

        ArrowsGO = TweakManager.Instance.ScoreRingArrows;
        // Each Init call spawns another arrows child, which is then moved 0.5 units down in world
        // space and scaled to 2 by 2.
        GameObject arrows = Instantiate(ArrowsGO, gameObject.transform);
        arrows.transform.position = new Vector3(arrows.transform.position.x, arrows.transform.position.y - 0.5f, arrows.transform.position.z);
        arrows.transform.localScale = new Vector3(2.0f,2.0f,1.0f);
    }

	public void Activate(bool isEnterRingCentre)
	{
		if (MarkLeft != null && MarkRight != null)
		{
			MarkLeft.GetComponent<SpriteRenderer>().sprite = ActivatedSprite;
			MarkRight.GetComponent<SpriteRenderer>().sprite = ActivatedSprite;
		}

		if (isEnterRingCentre == true)
		{
			Instantiate(Particle, transform.position, transform.rotation);

            // Both colliders are turned off after a centre hit, so the ring takes no further
            // contacts.
            RingCollider.SetActive(false);
            OutsideCollider.SetActive(false);

		    // Extra particles stack with the multiplier: at 2 Particle2 is added, and at 3 or more
		    // both Particle2 and Particle3 are added.
		    if (GameLoop.Instance.GetMultiplier() >= 2 && Particle2 != null)
			{
                Instantiate(Particle2, transform.position, transform.rotation);
			}

			if (GameLoop.Instance.GetMultiplier() >= 3 && Particle3 != null)
			{
                Instantiate(Particle3, transform.position, transform.rotation);
			}
            
			GameLoop.Instance.IncreaseStreak(1);
			GameFramework.GameObjects.Components.Singleton<GameFramework.GameStructure.GameManager>.Instance.PlayEffect(GameLoop.Instance.PerfectClip);

            if (MyGameManager.Instance.IsVibrationOn == true)
            {
                Handheld.Vibrate();
            }
		}
		else
		{
			GameLoop.Instance.ResetStreak();
			GameFramework.GameObjects.Components.Singleton<GameFramework.GameStructure.GameManager>.Instance.PlayEffect(GameLoop.Instance.MissClip);

			if (MissedParticle != null)
			{
				Instantiate(MissedParticle, transform.position, transform.rotation);
			}
		}

		GameLoop.Instance.AddScore(1);
		isActivated = true;

        // Grows x and y by SizeUpMultiplier over half a second and keeps z. At the default, a
        // scale of 1 becomes 1.5.
        iTween.ScaleTo(gameObject, new Vector3(gameObject.transform.localScale.x * SizeUpMultiplier, gameObject.transform.localScale.y * SizeUpMultiplier, gameObject.transform.localScale.z), 0.5f);
        FadeOff();
    }

    void FadeOff()
    {
        TransitionHelper.TransitionOut(gameObject, null);
    }
}
