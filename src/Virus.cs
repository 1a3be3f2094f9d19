/*
 * Implements a spinning hazard whose behaviour depends on the game's multiplier streak. Awake sets
 * its spin, remembers its colour and applies its size. Each frame it turns translucent while the
 * multiplier is at or above the critical value, and goes back to its saved colour otherwise. On
 * contact, the player destroys it during a critical streak and is killed by it otherwise, while AI
 * sperm are always killed.
 */
using UnityEngine;
using GameFramework.GameStructure;
using GameFramework.Localisation;

public class Virus : MonoBehaviour {

    public GameObject DeathParticle;
    public bool IsOverrideAngularVelocity;
    public float OverridingAngularVelocity = 100;
    protected bool isPreviousStreakCritical;
    protected bool isCurrentStreakCritical;
    protected float defaultAlpha = 255;
    protected Color defaultColor;
    public float size = 0.75f;

    void Awake()
    {
        if(!IsOverrideAngularVelocity)
        {
            // Random.value lies in [0,1], so the spin is between 10 and 110 degrees per second.
            GetComponent<Rigidbody2D>().angularVelocity = (Random.value+0.1f) * 100; 
        }
        else
        {
            GetComponent<Rigidbody2D>().angularVelocity = OverridingAngularVelocity;
        }
        // The colour set in the prefab is captured so it can be restored when a critical streak
        // ends.
        defaultAlpha = GetComponent<SpriteRenderer>().color.a;
        defaultColor = GetComponent<SpriteRenderer>().color;
        // Only x and y are scaled, and z stays at 1.
        gameObject.transform.localScale = new Vector3(size, size, 1);

    }

    void Update()
    {
        isCurrentStreakCritical = GameLoop.Instance.GetMultiplier() >= GameLoop.Instance.CriticalMultiplier;
        // The colour is written only when the critical state flips, not on every frame.
        if (isCurrentStreakCritical != isPreviousStreakCritical)
        {
            if (isCurrentStreakCritical)
            {
                Color c = new Color(255, 255, 255, 0.5f);
                GetComponent<SpriteRenderer>().color = c;
            }
            else
            {

                Color c = new Color(defaultColor.r, defaultColor.g, defaultColor.b, defaultAlpha);
                GetComponent<SpriteRenderer>().color = c;

            }
        }
        isPreviousStreakCritical = isCurrentStreakCritical;
    }

    private void DestroyMe()
    {
        if (DeathParticle != null)
        {
            Instantiate(DeathParticle, transform.position, transform.rotation);
        }
        // The virus is deactivated rather than destroyed. The optional particle effect is spawned
        // first, at its position.
        gameObject.SetActive(false);
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        
       if(collider.tag == "PlayerCollider")
        {
            if(GameLoop.Instance.GetMultiplier() >= GameLoop.Instance.CriticalMultiplier)
            {
                DestroyMe();
            }
            else
            {
                // Kills the Sperm under GameLoop's Player, found through that object rather than
                // through the collider.
                GameLoop.Instance.Player.GetComponentInChildren<Sperm>().KillMe();
            }
        }
        else if(collider.gameObject.layer == LayerMask.NameToLayer("AISperm"))
        {
            // Any collider on the AISperm layer is killed whatever the multiplier is.
            collider.GetComponentInChildren<Sperm>().KillMe();
        }

    }

    
}
