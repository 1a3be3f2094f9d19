using UnityEngine;

/// <summary>
/// The outline effect on GUIManager's multiplier and score texts, which sets its colour and size.
/// Drawing the outline is the UI renderer's work.
/// </summary>
public class CustomOutline : MonoBehaviour {

	public Color effectColor;
	public float m_size;
}
