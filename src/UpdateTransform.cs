/*
 * Each frame copies a source transform's world position and rotation onto this object, then adds
 * an offset in local space; it does nothing while an IMovable on this object reports moving, or
 * when no source is set.
 */
using UnityEngine;

public class UpdateTransform : MonoBehaviour
{
	[SerializeField]
	private Transform _source;

	private IMovable movable;

	[SerializeField]
	private Vector3 _positionOffset;

	public Transform Source => _source;

	private void Awake()
	{
		movable = GetComponent<IMovable>();
	}

	private void Update()
	{
		if (movable != null && movable.IsMoving)
		{
			return;
		}
		if (_source != null)
		{
			base.transform.position = _source.position;
			base.transform.rotation = _source.rotation;
			base.transform.localPosition += _positionOffset;
		}
	}
}
