/*
 * Turns a product part into a serializable record and rebuilds a part from it on load. Set copies
 * stats, thermal checker transforms, slice count and bone poses into fields, and writes the mesh
 * bytes into a ProductPartBinarySave kept in binarySave. DeserializeBinary can refill binarySave
 * by movableId, and AfterLoadMovable casts binarySave to that type. AfterLoadMovable instantiates
 * the part asset and applies the saved values. For a sliced part it also swaps skinned rendering
 * for a plain mesh and rebuilds the thermal checkers and colliders.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ProductPartSave : MovableSave
{
	public ProductPartStats stats;
	public int sliceCount;
	public List<ThermalAreaCheckerSave> thermalAreas;
	public List<ProductPartStats> virtualProducts;
	public List<ProductBoneTransformSave> bones;

	public override MovableSave Set(IMovable movable)
	{
		base.Set(movable);
		ProductPart productPart = (ProductPart)movable;

		stats = productPart.stats;
		virtualProducts = productPart.virtualProductPartStats;

		// A list is built only when checkers exist. Otherwise thermalAreas keeps its old value,
		// which is null on a fresh save, and AfterLoadMovable reads null as no saved areas.
		if (productPart.thermalAreaCheckers != null && productPart.thermalAreaCheckers.Count > 0)
		{
			thermalAreas = new List<ThermalAreaCheckerSave>();

			foreach (ThermalAreaChecker thermalChecker in productPart.thermalAreaCheckers)
			{
				ThermalAreaCheckerSave save = new ThermalAreaCheckerSave();
				save.id = thermalChecker.id;
				save.localPosition = thermalChecker.transform.localPosition;
				save.localRotation = thermalChecker.transform.localRotation;
				save.localScale = thermalChecker.transform.localScale;
				thermalAreas.Add(save);
			}
		}

		//Binary
		ProductPartBinarySave binSave = new ProductPartBinarySave();

		//sliced state
		if (productPart.Sliceable != null && productPart.Sliceable.CutCount > 0)
		{
			sliceCount = productPart.Sliceable.CutCount;

			//this is the plane which can has been transformed
			Mesh colliderMesh = productPart.GetComponent<MeshCollider>().sharedMesh;
			// The collider mesh is written only for sliced parts, and AfterLoadMovable reads
			// meshCollider back only when sliceCount is above zero.
			binSave.meshCollider = MeshSerializer.WriteMesh(colliderMesh, false);
		}
		else
		{
			sliceCount = 0;
		}

		//binary saves for mesh (sliced or unsliced)
		binSave.mesh = MeshSerializer.WriteMesh(productPart.PartMesh, false);

		binarySave = binSave;

		// Element 0 is the root, so a count of 1 has no bones to save. Bones are stored by name
		// with world pose, and the name is the key used to match them on load.
		if (productPart.NullParentWhenInHand.Count > 1)
		{//more then 1, because 0 is the root
			bones = new List<ProductBoneTransformSave>();
			foreach (Transform bone in productPart.NullParentWhenInHand)
			{
				if (bone != productPart.transform)
				{
					bones.Add(new ProductBoneTransformSave()
					{
						name = bone.name,
						position = bone.position,
						rotation = bone.rotation
					});
				}
			}
		}
		return this;
	}

	public override IMovable AfterLoadMovable()
	{
		GameObject assetObject = AssetBundleManager.Me.LoadAsset<GameObject>(AssetBundleType.PARTS, assetId.ToString());
		if (assetObject != null)
		{

			GameObject go = GameObject.Instantiate(assetObject);
			ProductPart part = go.GetComponent<ProductPart>();

			part.transform.position = position;
			part.transform.rotation = rotation;
			part.transform.localScale = scale;
			part.stats = stats;
			part.virtualProductPartStats = virtualProducts;
			//fix for old saves

			if (part.virtualProductPartStats == null)
			{
				// An empty list replaces null so later code can add to it.
				part.virtualProductPartStats = new List<ProductPartStats>();
			}

			MeshFilter filter = part.GetComponent<MeshFilter>();
			// This is null when the renderer is not skinned, and the mesh restore below then uses
			// only the filter.
			SkinnedMeshRenderer sRenderer = part.myRenderer as SkinnedMeshRenderer;
			//sliced parts
			if (sliceCount > 0)
			{
				part.Sliceable.CutCount = sliceCount;

				// A skinned prefab has no MeshFilter, so a filter and a MeshRenderer are added and
				// the renderer reuses the original material. The filter branch below then receives
				// the sliced mesh.
				if (filter == null)
				{
					filter = part.gameObject.AddComponent<MeshFilter>();
					MeshRenderer renderer = part.gameObject.AddComponent<MeshRenderer>();
					renderer.sharedMaterial = part.myRenderer.sharedMaterial;
				}


				MeshCollider mCollider = part.GetComponent<MeshCollider>();
				if (mCollider == null)
				{
					mCollider = part.gameObject.AddComponent<MeshCollider>();
					mCollider.convex = true;
				}

				mCollider.sharedMesh = MeshSerializer.ReadMesh(((ProductPartBinarySave)binarySave).meshCollider);

				//thermal checkers
				List<ThermalAreaChecker> thermalChecks = new List<ThermalAreaChecker>();

				if (thermalAreas != null)
				{
					// The first existing checker is the template and is cloned once per saved
					// area, so the part needs at least one checker whenever areas were saved.
					GameObject prefab = part.thermalAreaCheckers[0].gameObject;


					for (int i = 0; i < thermalAreas.Count; i++)
					{
						thermalChecks.Add(GameObject.Instantiate(prefab).GetComponent<ThermalAreaChecker>());
					}
				}

				//renders and bones
				try
				{
					if (!part.JointCorrection.Equals(null))
					{
						List<GameObject> boneOrObjectToDestroy = new List<GameObject>();

						foreach (GameObject bone in part.JointCorrection.Bones)
						{
							boneOrObjectToDestroy.Add(bone.gameObject);
						}
						// This iterates a copy because skinned renderers are removed from
						// PhysicsController.Renderers inside the loop.
						List<Renderer> rendererCopy = new List<Renderer>(part.PhysicsController.Renderers);

						foreach (Renderer ren in rendererCopy)
						{
							if (ren is SkinnedMeshRenderer)
							{
								boneOrObjectToDestroy.Add(ren.gameObject);
								part.PhysicsController.Renderers.Remove(ren);
							}
						}

						// The bone and skinned renderer objects are destroyed immediately, so they
						// are gone before the checks below run.
						boneOrObjectToDestroy.ForEach(x => GameObject.DestroyImmediate(x));

						// Unity's overloaded equality reports part as null if its own object was
						// among those destroyed; loading then stops and returns null.
						if (part != null)
						{
							if (part.JointCorrection != null)
							{
								GameObject.DestroyImmediate(part.JointCorrection);
							}

							UpdateTransform updateTransform = part.GetComponent<UpdateTransform>();
							if (updateTransform != null)
							{
								GameObject.DestroyImmediate(updateTransform);
							}

							MeshRenderer meshRenderer = part.GetComponent<MeshRenderer>();
							if (meshRenderer != null)
							{
								// The MeshRenderer, which may have been added above, takes the
								// place of the removed skinned renderers.
								part.PhysicsController.Renderers.Add(meshRenderer);
							}

						}
						else
						{
							Debug.LogError("Problem with bone save. Probably jointcorrections is attached to product without bone. Product id: " + assetId);
							return null;
						}

					}
				}
				catch
				{
					// Any exception in the block is only logged, and loading goes on with the part
					// in whatever state it reached.
					Debug.LogError("Problem with destroying " + part.name);
				}

				// Clone i pairs with saved area i because one clone was made per area, in order.
				// When thermalAreas is null the list is empty and this loop is skipped.
				for (int thermal = 0; thermal < thermalChecks.Count; thermal++)
				{
					ThermalAreaChecker t = thermalChecks[thermal];
					t.transform.SetParent(part.transform);
					t.transform.localPosition = thermalAreas[thermal].localPosition;
					t.transform.localRotation = thermalAreas[thermal].localRotation;
					t.transform.localScale = thermalAreas[thermal].localScale;
					t.id = thermalAreas[thermal].id;
				}

				//clear old one and fill new
				part.thermalAreaCheckers.Clear();
				part.thermalAreaCheckers.AddRange(thermalChecks);

				//repair colliders
				foreach (ThermalAreaChecker tempThermalChecker in part.thermalAreaCheckers)
				{
					// The clones' colliders are added, then destroyed entries are dropped and
					// duplicates are removed with Distinct.
					part.PhysicsController.colliders.Add(tempThermalChecker.GetComponent<Collider>());
				}

				//drink removes
				part.PhysicsController.colliders.RemoveAll(c => c == null);
				//distinct colliders

				part.PhysicsController.colliders = part.PhysicsController.colliders.Distinct().ToList();

				// Destroyed bones are removed so the name lookup below does not touch destroyed
				// transforms.
				part.NullParentWhenInHand.RemoveAll(t => t == null);

			}
			else if (thermalAreas != null) //there is non sliced part
			{
				// Ids are assigned first so that live checkers can be matched to saved ids. A
				// saved id with no matching checker is loaded by id alone.
				part.AssignThermalAreaCheckersIds();

				for (int t = 0; t < thermalAreas.Count; t++)
				{

					ThermalAreaChecker savedThermalAreaChecker = part.thermalAreaCheckers.FirstOrDefault(d => d.id == thermalAreas[t].id);

					if (savedThermalAreaChecker != null)
					{
						savedThermalAreaChecker.transform.localPosition = thermalAreas[t].localPosition;
						savedThermalAreaChecker.transform.localScale = thermalAreas[t].localScale;
						savedThermalAreaChecker.transform.localRotation = thermalAreas[t].localRotation;
						part.stats.thermalGoodness.LoadArea(savedThermalAreaChecker);
					}
					else
					{
						part.stats.thermalGoodness.LoadArea(thermalAreas[t].id);

					}
				}
			}

			if (filter != null)
			{
				filter.sharedMesh = MeshSerializer.ReadMesh(((ProductPartBinarySave)binarySave).mesh);
			}
			else if (sRenderer != null)
			{
				// A skinned mesh gets a copy of its current mesh with only vertices, uv2 and
				// colors taken from the saved mesh. The remaining data of the copy comes from the
				// existing mesh, and the temporary mesh is then destroyed.
				Mesh temp = MeshSerializer.ReadMesh(((ProductPartBinarySave)binarySave).mesh);

				Mesh neww = GameObject.Instantiate(sRenderer.sharedMesh);
				neww.vertices = temp.vertices;

				neww.uv2 = temp.uv2;
				neww.colors = temp.colors;

				sRenderer.sharedMesh = neww;
				GameObject.Destroy(temp);
			}

			part.createMeshInstance = false;
			part.PhysicsController.SetupPredictingCollisions();

			if (sliceCount > 0)
			{
				// Only sliced parts get the contains trigger.
				part.PhysicsController.CreateContainsTrigger();
			}

			// The backup is registered before the bones below are posed.
			MovableBackup.AddBackup(part.gameObject, false);


			if (bones != null)
			{
				foreach (ProductBoneTransformSave bone in bones)
				{

					// Each saved bone is matched by name to the first transform with that name,
					// and unmatched bones are skipped.
					Transform t = part.NullParentWhenInHand.Find(tr => tr.name == bone.name);
					if (t != null)
					{
						t.position = bone.position;
						t.rotation = bone.rotation;
						// The coroutine runs on the part, so Unity stops it if the part is
						// destroyed first.
						part.StartCoroutine(DelayForMovableBackup(t));

					}
				}
			}

			return part;
		}
		Debug.LogError("LOAD: Missing ProductPart " + movableId + " " + assetId);
		return null;
	}
	/// <summary>
	/// Set always fills mesh but fills meshCollider only for sliced parts.
	/// </summary>
	[Serializable]
	public class ProductPartBinarySave : MovableSave.BinarySave
	{
		public byte[] mesh;
		public byte[] meshCollider;
	}

	/// <summary>
	/// When no entry exists for movableId, binarySave keeps its current value.
	/// </summary>
	public override void DeserializeBinary(Dictionary<int, byte[]> data)
	{
		byte[] binary = null;
		if (data.TryGetValue(movableId, out binary))
		{
			binarySave = LanleTix.Utils.ByteArrayToObject<ProductPartBinarySave>(binary);
		}
	}

	/// <summary>
	/// The position, rotation and scale are local to the part and are restored by parenting the
	/// checker under the part.
	/// </summary>
	[Serializable]
	public class ThermalAreaCheckerSave
	{
		public int id;
		public Vector3 localPosition;
		public Vector3 localScale;
		public Quaternion localRotation;
	}

	/// <summary>
	/// This waits three frames, then unparents the bone to world space.
	/// </summary>
	private IEnumerator DelayForMovableBackup(Transform t)
	{
		yield return null;
		yield return null;
		yield return null;
		t.SetParent(null);
	}

	/// <summary>
	/// The position and rotation are world-space values taken from the bone's transform.
	/// </summary>
	[System.Serializable]
	public class ProductBoneTransformSave
	{
		public string name;
		public Vector3 position;
		public Quaternion rotation;
	}
}
