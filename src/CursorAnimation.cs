/*
 * Every frame, hides the system cursor and moves this object to the mouse position minus a fixed
 * offset, so it acts as the drawn cursor.
 */
using UnityEngine;
using UnityEngine.UI;

public class CursorAnimation : MonoBehaviour
{

    public Vector2 offset;
    
    void Start ()
    {
        
    }
	
	void Update ()
    {
        Cursor.visible = false;
        transform.position = new Vector2(Input.mousePosition.x - offset.x, Input.mousePosition.y - offset.y);
    }
}
