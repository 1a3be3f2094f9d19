using UnityEngine;
using DG.Tweening;

public class RingTrigger : MonoBehaviour
{
    /// <summary>
    /// 所属的计分环
    /// </summary>
    public GameObject Parent;

    // Start is called before the first frame update
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }
    /// <summary>
    /// ring激活
    /// </summary>
    void RingActivate() {
        Parent.GetComponent<ScoreRing>().Activate(true);
    }

    void OnTriggerEnter2D(Collider2D collider) {
        if (collider.gameObject.layer == LayerMask.NameToLayer("Player")) {
            RingActivate();
        }
    }
}
