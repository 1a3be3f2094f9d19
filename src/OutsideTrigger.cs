using UnityEngine;

public class OutsideTrigger : MonoBehaviour
{
    public GameObject Parent;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OutsideActivate()
    {
        Parent.GetComponent<ScoreRing>().Activate(false);
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            OutsideActivate();
        }
    }
}
