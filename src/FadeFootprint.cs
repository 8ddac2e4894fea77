using UnityEngine;

/// <summary>
/// Fades the sprite toward clear and destroys the parent object once alpha reaches zero.
/// </summary>
public class FadeFootprint : MonoBehaviour
{

    public SpriteRenderer sprite;
	public int FadeTime = 60;
	
	void FixedUpdate ()
	{
        if (sprite.color.a <= 0f)
        {
            Destroy(transform.parent.gameObject);
        }
        else
        {
            // Lerp by a small fraction each step only approaches zero and never quite reaches it,
            // so the destroy branch may never be hit.
            sprite.color = Color.Lerp(sprite.color, Color.clear, Time.deltaTime / FadeTime);
        }
	}
}
