/*
 * Data a placement phantom exposes: its item id, its collider, and the renderers that other
 * scripts show, hide and tint.
 */
using Raft.Enums;
using UnityEngine;

public class PhantomScript : MonoBehaviour
{
	public Collider collider;

	public ItemId itemId;

	public MeshRenderer[] renderers;
}
