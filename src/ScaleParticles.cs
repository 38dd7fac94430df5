/*
 * Resizes a particle effect by ScaleSize. Awake records, in one flat list, each child system's
 * startSize followed by its renderer's lengthScale and velocityScale when it has a renderer; Start
 * sets a uniform localScale and multiplies those values by its magnitude, so ScaleSize 1 gives √3
 * ≈ 1.73 times the original sizes.
 */
using UnityEngine;
using System.Collections.Generic;
 
public class ScaleParticles : MonoBehaviour
{
	public bool lockScaleStartSize = false;
	public float ScaleSize = 1.0f;
 
	// The parameters we are going to read and store
	private List<float> initialSizes = new List<float>(); 
 
	void Awake()
	{
		// Read initial size properties
		ParticleSystem[] systems = gameObject.GetComponentsInChildren<ParticleSystem>();
 
		foreach(ParticleSystem system in systems)
		{
			initialSizes.Add(system.startSize);
			ParticleSystemRenderer	renderer = system.GetComponent<ParticleSystemRenderer>();
			if(renderer)
			{
				initialSizes.Add(renderer.lengthScale);
				initialSizes.Add(renderer.velocityScale);
			}
		}
	}
	 
	void Start()
	{
		// Set initial scale
		gameObject.transform.localScale = new Vector3(ScaleSize, ScaleSize, ScaleSize);
 
		// Process and apply new values
		int index = 0;
		ParticleSystem[] systems = gameObject.GetComponentsInChildren<ParticleSystem>();
 
		foreach (ParticleSystem system in systems)
		{
			// With the lock set, startSize keeps its value, but index still advances so the
			// renderer values stay aligned.
			if(!lockScaleStartSize)
			{
				system.startSize = initialSizes[index] * gameObject.transform.localScale.magnitude;
			}
			index++;
			ParticleSystemRenderer renderer = system.GetComponent<ParticleSystemRenderer>();
			if(renderer)
			{
				renderer.lengthScale = initialSizes[index++] * gameObject.transform.localScale.magnitude;
				renderer.velocityScale = initialSizes[index++] * gameObject.transform.localScale.magnitude;
			}
		}
	}
}
