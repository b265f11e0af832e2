/*
 * Turns particle collisions into paint strokes. For each collision event on a collider not tagged
 * "NonPaintable", it casts a short ray back into the surface and hands the hit to the PaintManager
 * singleton. Product parts are painted through the first solid MeshCollider hit, and anything else
 * through a single ray on the "Paintable" layer. Brush data and color come from SetupBrushColor
 * and fall back to Data and white. Every collision restarts a half-second timer that clears the
 * collision event list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Brush project particles to painting surface
/// </summary>
public class Brush : MonoBehaviour
{
    public BrushData Data;
    [SerializeField]
    private BrushData optionalBrushData;

    [SerializeField]
    private LayerMask _layer;
    private ParticleSystem _particle;
    private ParticleSystem _splashParticle;
    private List<ParticleCollisionEvent> _collisionEvents;
    private RaycastHit _hit;
    private RaycastHit[] _hits;
    private Coroutine _currentCoroutine;
    private Color brushColor = Color.white;
    private BrushData customBrushData;

    private void Awake()
    {
        // The particle system must be on the same GameObject; OnParticleCollision logs an error
        // and does nothing if it is missing.
        _particle = GetComponent<ParticleSystem>();
        _collisionEvents = new List<ParticleCollisionEvent>();
    }

    private void OnParticleCollision(GameObject other)
    {
        if (_particle == null)
        {
            Debug.LogErrorFormat("{0} should have attached particle system.", gameObject.name);
            return;
        }

        ParticlePhysicsExtensions.GetCollisionEvents(_particle, other, _collisionEvents);
        if (_collisionEvents == null || _collisionEvents.Any() == false)
            return;

        _collisionEvents.ForEach(val =>
        {
            if (val.colliderComponent != null && !val.colliderComponent.tag.Equals("NonPaintable"))
            {
                // The ray starts 0.05 units outside the surface and runs 0.1 units inward, so it
                // spans 0.05 on each side of the contact point.
                var intersection = val.intersection + val.normal * 0.05f;
                var oppositeNormal = -val.normal;
                _hits = Physics.RaycastAll(intersection, oppositeNormal, 0.1f, _layer);

                // The GetComponent result is used as a bool through Unity's object truth test, so
                // any hit with a ProductPart counts.
                List<RaycastHit> productPartHit = _hits.Where(x => x.collider.GetComponent<ProductPart>()).ToList();

                if (productPartHit.Count > 0)
                {
                    // FirstOrDefault on the RaycastHit struct yields a default hit with a null
                    // collider when nothing matches, which the next check filters out.
                    var correctHit = _hits.Where(value => value.collider.isTrigger == false && value.collider is MeshCollider).FirstOrDefault();
                    if (correctHit.collider != null)
                        LanleTix.Singleton<PaintManager>.Me.Paint(correctHit, customBrushData ?? Data, intersection, oppositeNormal, brushColor);
                }
                else
                {
                    Physics.Raycast(intersection, oppositeNormal, out _hit, 0.1f, LayerMask.GetMask("Paintable"));

                    LanleTix.Singleton<PaintManager>.Me.Paint(_hit, customBrushData ?? Data, intersection, oppositeNormal, brushColor);
                }
            }          
        });

        // Stopping the earlier timer means the list is cleared 0.5 seconds after the latest
        // collision, not the first.
        if (_currentCoroutine != null)
            StopCoroutine(_currentCoroutine);

        _currentCoroutine = StartCoroutine(WaitForSeconds(.5f, () =>
        {
            _collisionEvents.Clear();
        }));
    }

    private IEnumerator WaitForSeconds(float time, Action callback)
    {
        yield return new WaitForSeconds(time);
        callback();
    }

    public void SetupBrushColor(Color color, BrushType type)
    {
        // Alpha is forced to 1 whatever the incoming color's alpha is.
        this.brushColor = new Color(color.r, color.g, color.b, 1);
        // MainBrush selects Data and every other type selects optionalBrushData. Once set, this
        // overrides Data in the Paint calls through the ?? fallback.
        customBrushData = type == BrushType.MainBrush ? Data : optionalBrushData;
    }
}
