/*
 * Test harness: Start disables the player and main camera in favour of a second camera; Slice
 * spawns a product at this spawn point, and Wait polls until it appears, freezes it, cuts it with
 * a random plane and keeps one half.
 */
using System.Collections;
using System.Collections.Generic;
using NobleMuffins.MuffinSlicer;
using UnityEngine;

public class ProductsSliceTester : MonoBehaviour
{
    public Camera second;
    private SpawnPoint sp;
    private ProductPart firstR;
    private Vector2 scrollPos;

    void Start()
    {
        sp = GetComponent<SpawnPoint>();
        Player.Me.enabled = false;
        Camera.main.enabled = false;
        second.enabled = true;
    }

    void Slice(ProductGroup pg)
    {
        if (firstR != null)
            DestroyImmediate(firstR);
        sp.spawn = null;

        LanleTix.Singleton<ProductsManager>.Me.CreateProduct(pg.id, sp, false);

        StartCoroutine(Wait());
    }

    /// <summary>
    /// Yields every frame until the spawn point reports a spawned object, since Slice cleared it
    /// first.
    /// </summary>
    private IEnumerator Wait()
    {
        while (sp.spawn == null) yield return null;

        ProductPart pp = (ProductPart)sp.spawn;

        if (pp != null)
        {
            pp.enabled = false;
            pp.PhysicsController.MoveRigidbody.isKinematic = true;
            var mat = transform.worldToLocalMatrix;
            // The plane passes through the world origin expressed in this object's local space,
            // with a random direction.
            var center = mat.MultiplyPoint3x4(Vector3.zero);
            var normal = mat.MultiplyVector(Random.onUnitSphere).normalized;
            var plane = MuffinSliceCommon.planeFromPointAndNormal(center, normal);
            var prods = pp.Sliceable.Slice(plane);
            firstR = prods[0];
            Destroy(prods[1]);
        }
    }
}
