/*
 * Spins the object about z by rotationSpeed degrees each frame.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{

	[SerializeField] private float rotationSpeed;

	void Start()
	{

	}

	void Update()
	{
		transform.Rotate(Vector3.forward * rotationSpeed);
	}
}
