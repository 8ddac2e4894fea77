using UnityEngine;

/// <summary>
/// Fades the sprite toward clear and destroys the parent object once alpha is below 0.01.
/// </summary>
public class FadeFootprint : MonoBehaviour
{

    public SpriteRenderer sprite;
	public int FadeTime = 60;
	
	void FixedUpdate ()
	{
        if (sprite.color.a < 0.01f)
        {
            Destroy(transform.parent.gameObject);
        }
        else
        {
            sprite.color = Color.Lerp(sprite.color, Color.clear, Time.deltaTime / FadeTime);
        }
	}
}
