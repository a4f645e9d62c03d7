/*
 * Scrolls a texture on an unlit transparent material while play is set.
 */
using UnityEngine;

public class TileAnimator : MonoBehaviour
{
	public Texture2D texture;

	public float SpeedX = 0.5f;
	public float SpeedY = 0.5f;

	public bool play = false;

	void Start ()
	{
		Material mat = new Material (Shader.Find("Unlit/Transparent"));
		mat.SetTexture("_MainTex", texture);
		renderer.material = mat;
	}

	/// <summary>
	/// Adds one offset step a frame.
	/// </summary>
	void Update()
	{
		if (play) {
			// The speed grows with distance behind zero z. With SpeedX 0.5 and z at -10, the
			// offset moves 0.5 × 10 × 0.01 = 0.05 per second.
			renderer.material.SetTextureOffset("_MainTex", renderer.material.GetTextureOffset("_MainTex") + new Vector2((SpeedX * -transform.position.z * 0.01f * Time.deltaTime), (SpeedY * -transform.position.z * 0.01f * Time.deltaTime)));
		}
	}
}
