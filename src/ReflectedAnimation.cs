/*
 * Mirrors a source skinned character. In Start, each child transform of this object is paired by
 * name with a transform under the source armature. Every Update copies the local pose across each
 * pair, places this root at the reflection of the source in a plane or a sphere, applies a
 * z-flipped scale to the reflect node, and matches the source renderer's visibility.
 */
using System;

using UnityEngine;

public class ReflectedAnimation : MonoBehaviour
{
	
	private Transform[] ourChildren;
	private Transform[] souceChildren;
	
	public Transform _SourceArmature;
	public Transform _sourceRoot;
	public Transform _ourRoot;
	public Transform _reflectNode;
	public SkinnedMeshRenderer _SourceRenderer;
	public SkinnedMeshRenderer _OurRenderer;

	public float ReflectionHeight;
	
	public Vector3 ReflectionCentre = Vector3.zero;
	
	public enum ReflectionType { ePlane, eSphere };
	
	public ReflectionType _type = ReflectionType.eSphere;
	
	private Vector3 baseReflectNodeScale = Vector3.one;
	
	// Use this for initialization
	void Start ()
	{

		ourChildren = this.GetComponentsInChildren<Transform>();
		// The two arrays are index-aligned: souceChildren[n] holds the source bone for
		// ourChildren[n]. GetComponentsInChildren also includes this object's own transform.
		souceChildren = new Transform[ourChildren.Length];
		Transform[] sourceChildren = _SourceArmature.GetComponentsInChildren<Transform>() ;

		
		for ( int n = 0 ; n < ourChildren.Length ; ++n )
		{
			for ( int m = 0 ; m < sourceChildren.Length ; ++m )
			{
				// The loop has no break, so if source names repeat, the last match in source order
				// wins.
				if ( sourceChildren[m].name == ourChildren[n].name )
				{
					souceChildren[n] = sourceChildren[m];
				}				
			}
		}
		
		baseReflectNodeScale = _reflectNode.localScale;
		// The z scale is negated once here, and Update reapplies this stored value each frame.
		baseReflectNodeScale.z *= -1.0f;

	}
	
	// Update is called once per frame
	void Update ()
	{
		
		for ( int n = 0 ; n < ourChildren.Length ; ++n )
		{
			ourChildren[n].localRotation = souceChildren[n].localRotation;
			ourChildren[n].localPosition = souceChildren[n].localPosition;
		}
		
		if ( _type == ReflectionType.eSphere )
		{
			Vector3 vecDownNormal = _SourceArmature.transform.position - ReflectionCentre;
			vecDownNormal.Normalize();
		
			// Sphere example: with the centre at the origin, the source at (0,12,0) and a height
			// of 10, perpPointOne is (0,2,0), so the root goes to (0,8,0).
			Vector3 perpPointOne = _SourceArmature.transform.position - ReflectionCentre - ( vecDownNormal * ReflectionHeight );
			Vector3 perpPointTwo = _SourceArmature.transform.position - ( 2.0f * perpPointOne);
			
			_ourRoot.position = perpPointTwo;	
			_ourRoot.rotation = _sourceRoot.rotation;
			_reflectNode.localScale = baseReflectNodeScale;
		}
		else
		{
			Vector3 vecDownNormal = Vector3.up;
			vecDownNormal.Normalize();
		
			// Plane mode zeroes x and z, so only the height is reflected; a source at (3,12,5)
			// with a height of 10 places the root at (3,8,5).
			Vector3 perpPointOne = _SourceArmature.transform.position - ( vecDownNormal * ReflectionHeight );
			perpPointOne.x = 0.0f;
			perpPointOne.z = 0.0f;
			Vector3 perpPointTwo = _SourceArmature.transform.position - ( 2.0f * perpPointOne);
			
			_ourRoot.position = perpPointTwo;
			_ourRoot.rotation = _sourceRoot.rotation;
			_reflectNode.localScale = baseReflectNodeScale;

		}
		
		// Visibility is only synced when a source renderer is assigned.
		if(_SourceRenderer && ( _SourceRenderer.enabled != _OurRenderer.enabled ))
		{
			_OurRenderer.enabled = _SourceRenderer.enabled;
		}
		
	}
}
