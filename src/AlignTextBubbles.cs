/*
 * Each frame, pins a UI bubble to the tagged Player (when Child is set) or Partner on screen. Call
 * SetCharacter again after changing Child.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlignTextBubbles : MonoBehaviour 
{
    GameObject Character;
    public RectTransform Bubble;
    Vector3 ScreenSpacePosition;

    [Range(0.0f, 1.0f)]
    public float TextOffset;

    public bool Child = false;

    void Start()
    {
        SetCharacter();
    }

    public void SetCharacter()
    {
        if (Child)
        {
            Character = GameObject.FindGameObjectWithTag("Player");
        }
        else
        {
            Character = GameObject.FindGameObjectWithTag("Partner");
        }
    }

	void Update () 
    {
        if (Bubble != null)
        {
            ScreenSpacePosition = Camera.main.WorldToScreenPoint(Character.transform.position);
            // TextOffset is a fraction of screen height, so 0.1 on a 1080-pixel screen lifts the
            // bubble 108 pixels.
            Bubble.anchoredPosition = new Vector3(ScreenSpacePosition.x, ScreenSpacePosition.y + (TextOffset * Screen.height), 0.0f);
        }
	}
}
