/*
 * Serialized fog, lighting, colour and cubemap settings for one sky.
 */
using UnityEngine;

[System.Serializable]
public class Sky : MonoBehaviour {
	public FogMode fogMode;
	public Color fogColor;
	public float fogDensity;
	public Color ambientLight;
	public Color globalColor;
	public Cubemap cubeMap;
	public Texture fogMap;
}
