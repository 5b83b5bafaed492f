/*
 * Looks up the Transform through the base property once, then returns the cached reference.
 */
using UnityEngine;

public class UnityObject : MonoBehaviour 
{
	private Transform _transform;
	public Transform transform 
	{ 
		get 
		{
			if (_transform == null) 
			{
				_transform = base.transform;
			}
			return _transform;
		} 
	}
	
}
