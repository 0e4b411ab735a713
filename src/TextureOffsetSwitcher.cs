/*
 * Every interval seconds, moves the shared material's main texture offset to the next entry in
 * offsets, wrapping to the first. Other renderers that use the same material change with it.
 */
using UnityEngine;
using System.Collections;

public class TextureOffsetSwitcher : MonoBehaviour
{
	private int _index;
	public Vector2[] offsets;
	public float interval = 0.2f;
	public Renderer renderer;
	
	void Start()
	{
		StartCoroutine(switchOffset());	
	}
	
	IEnumerator switchOffset()
	{
		while (true)
		{
			_index++;
			if (_index == offsets.Length)
			{
				_index = 0;
			}
			renderer.sharedMaterial.SetTextureOffset("_MainTex", offsets[_index]);
			yield return new WaitForSeconds(interval);	
		}	
	}
}
