/*
 * Keeps the player facing the partner every frame and moves a speech bubble to sit above the
 * player on screen. It also marks both characters busy at start.
 */
using UnityEngine;

public class MenuSelector : MonoBehaviour {

    public RectTransform Bubble;
    Vector3 ScreenSpacePosition;
    GameObject Child;
    GameObject Grandma;

    public float offset = 0.15f;

    void Start()
    {
        Grandma = GameObject.FindGameObjectWithTag("Partner");
        Child = GameObject.FindGameObjectWithTag("Player");

        Grandma.GetComponent<Grandma>().isBusy = Child.GetComponent<PlayerMovement>().IsBusy = true;
    }

    void Update()
    {
        Child.transform.LookAt(Grandma.transform.position);
        if(Bubble != null)
        {
            ScreenSpacePosition = Camera.main.WorldToScreenPoint(Child.transform.position);
            // The offset is a fraction of screen height, for example 0.15 * 1080 = 162 pixels
            // above the player's screen point.
            Bubble.anchoredPosition = new Vector3(ScreenSpacePosition.x, ScreenSpacePosition.y + offset * Screen.height, 0);
        }
    }
}
