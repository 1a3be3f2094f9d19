/*
 * Shows a non-playable preview of the selected tadpole wearing the selected pacifier on the title
 * screen. Awake publishes the static Instance and builds the preview. UpdateCharacter can be
 * called again after a selection change to replace it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class SpermIcon : MonoBehaviour
{

    public static SpermIcon Instance;
    public GameObject CharacterAnchor;
    public GameObject Character;

    void Awake()
    {
        Instance = this;
        UpdateCharacter();
    }

    void Update()
    {
		
    }

    public void UpdateCharacter()
    {
        if (Character != null)
        {
            // The old preview is destroyed first, so repeated calls never stack copies under the
            // anchor.
            Destroy(Character);
        }
        Character = Instantiate(TadpolesManager.Instance.CurrentTadpoleType.TadpolePlayerPrefab, CharacterAnchor.transform, false);
        Character.transform.localPosition = new Vector3(0, 0, 0);
        // Input and movement are switched off so the preview stays put inside the UI.
        Character.GetComponentInChildren<CarInputKeyboard>().SetEnableControl(false);
        Character.GetComponentInChildren<CarController>().DisableMovement();
        Character.GetComponentInChildren<Sperm>().Pacifier.GetComponent<SpriteRenderer>().sprite = TadpolesManager.Instance.CurrentPacifier;
        Character.transform.localScale = new Vector3(1, 1, 1);
        // GetComponentsInChildren includes the root, so the whole preview hierarchy moves to the
        // MainTitle layer.
        Transform[] allChildren = Character.GetComponentsInChildren<Transform>();
        foreach (Transform child in allChildren )
        {
            child.gameObject.layer = LayerMask.NameToLayer("MainTitle");
        }
    }

}
