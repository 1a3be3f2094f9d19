using UnityEngine;

public class TweakManager : MonoBehaviour
{
    public static TweakManager Instance;

    // the color of the score rings
    public Color RingUpperColor;
    public Color RingLowerColor;

    // the white indicator of score ring
    public GameObject ScoreRingArrows;

    // the gameobject of particles when we missed
    public GameObject RingMissedParticles;

    // Start is called before the first frame update
    void Awake()
    {
        Instance = this;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
