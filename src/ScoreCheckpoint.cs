/*
 * Marks a checkpoint as passed when an object on the Player layer enters its trigger. Both marks
 * switch to the activated sprite, the level gains a point and the score clip plays. Start calls
 * Init to reset it.
 */
using UnityEngine;

using GameFramework.GameObjects.Components;
using GameFramework.GameStructure;
using GameFramework.GameStructure.Levels;

public class ScoreCheckpoint : MonoBehaviour 
{	
	public GameObject MarkLeft;
	public GameObject MarkRight;

	public Sprite OriginalSprite;
	public Sprite ActivatedSprite;

    public bool isActivated = false;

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

		MarkLeft.GetComponent<SpriteRenderer>().sprite = OriginalSprite;
		MarkRight.GetComponent<SpriteRenderer>().sprite = OriginalSprite;
	}

	public void Activate()
	{
		MarkLeft.GetComponent<SpriteRenderer>().sprite = ActivatedSprite;
		MarkRight.GetComponent<SpriteRenderer>().sprite = ActivatedSprite;

        LevelManager.Instance.Level.AddPoint();
        GameManager.Instance.PlayEffect(GameLoop.Instance.ScoreClip);

        isActivated = true;
	}

    void OnTriggerEnter2D(Collider2D collider)
    {
        // The once-only guard sits here, so a direct call to Activate scores again.
        if(collider.gameObject.layer == LayerMask.NameToLayer("Player") && isActivated == false)
        {
            Activate();
        }
    }
}
