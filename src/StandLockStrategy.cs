/*
 * Locks a stand's camera onto the destination object for a configured time scaled by the
 * controller's speed multiplier. Destinations that are not a product part, stand or tool are
 * completed at once. Otherwise a temporary camera-point transform is placed from the destination's
 * camera settings and parented to it, and a depth-of-field target is created. Product parts and
 * tools get a temporary stand at the destination's pose. The stand blends its depth of field and
 * locks the camera, and when the lock finishes the camera point is destroyed, the callback runs
 * and the strategy completes. OnDestroy removes the temporary stand.
 */
using System;
using System.Linq;
using UnityEngine;
using LanleTix;

public class StandLockStrategy : BaseContextStrategy {
	IClickable _dstClickable;
	IMovable _srcMovable;

	Transform _cameraPoint;

	Stand _stand;
	bool _isTempStand = false;

	GameObject tempDofTarget;

	public float Context_LockTime { get; set; }
    public float Context_FromViewpoint { get; set; }

	public StandLockStrategy() { }

	public override BaseContextStrategy ExecuteContext(
		ContextObjectData srcData, 
		ContextObjectData destData, 
		ContextStrategies strategy, 
		Action callback = null) {

		base.ExecuteContext(srcData, destData, strategy, callback);
		
		this.Context_LockTime = base.GetPropertyValue(strategy, "Context_LockTime") * ContextStrategyController.Me.ContextsSpeedMutlipier;
        this.Context_FromViewpoint = base.GetPropertyValue(strategy, "Context_FromViewpoint");

		this._dstClickable = this.DestData.GetComponent<IClickable>();
		this._srcMovable = this.SrcData.GetComponent<IMovable>() as KnifeBetter;

		// Complete is called for unsupported targets and execution stops here; the lock code
		// does not run.
		if(this._dstClickable as ProductPart == null && this._dstClickable as Stand == null && this._dstClickable as MovableTool == null) {

			if(callback != null) {
				callback();
			}

			base.Strategy.Complete();
			return this;
		}

		// Created before GetCameraPoint because flexible settings position this same transform
		// through CreateCameraPoint.
		this._cameraPoint = new GameObject().transform;

        Transform cam = GetCameraPoint(srcData, destData);

		this._cameraPoint.SetParent(destData.transform);

        tempDofTarget = new GameObject();
        tempDofTarget.transform.position = DestData.transform.position;

        RaycastHit hit;
        // When the viewpoint flag is positive, a ray from the screen centre is tested against
        // layer 30 only (mask 1 << 30). On a hit, the player's camera rotation is kept and the hit
        // point becomes the depth-of-field target.
        if(Context_FromViewpoint > 0 && Physics.Raycast(Camera.main.ScreenPointToRay(new Vector2(Screen.width / 2, Screen.height / 2)), out hit, Mathf.Infinity, 1 << 30)) {
            cam.rotation = FpsCamera.Me.transform.rotation;
            tempDofTarget.transform.position = hit.point;
        }

        this._cameraPoint.position = cam.position;
        this._cameraPoint.rotation = cam.rotation;

        // Stands are locked directly. Parts and tools need a stand created at their position and
        // rotation.
        if (this._dstClickable as ProductPart != null || this._dstClickable as MovableTool) {
			var stand = StandsManager.Me.CreateTemporaryStand();
			stand.transform.position = this.DestData.transform.position;
			stand.transform.rotation = this.DestData.transform.rotation;
			this._stand = stand;
			this._isTempStand = true;
		} else {
			this._stand = this._dstClickable as Stand;
		}

        this._stand.LerpDof(tempDofTarget.transform, 32f, Context_LockTime);

		this.IsInitialized = true;
		// IsInitialized is set before locking, and the completion callback performs all cleanup
		// except the stand itself.
		this._stand.Lock(this._cameraPoint, () => {
		 		UnityEngine.Object.Destroy(this._cameraPoint.gameObject);

		 		if(callback != null) {
		 			callback();
		 		}

		 		base.Strategy.Complete();
		 	}, Context_LockTime);

		return this;
	}

	private Transform GetCameraPoint(ContextObjectData srcData, ContextObjectData destData) {
		// Type-specific settings win. Groups are consulted only when no type entry matches. In
		// either list, more than one match logs an error and falls back to the default. Exactly
		// one match returns its fixed point, or a computed point if it is flexible. For example,
		// two entries for the same source type give the default even if a group also matches.
		var types = destData.CameraTypeSettings.Where(x => x.Type == srcData.Type).Select(x => x);
		if(types != null && types.Any()) {
			if(types.Count() > 1) {
				Debug.LogErrorFormat("Found too many camera settings for a certain type: {0} - {1} -> {2}\nReturn default camera settings", destData.Type, srcData.ToString(), destData.ToString());
				return destData.DefaultCameraSettings;
			}
			else if(types.Count() == 1) {
				var type = types.First();
				return type.IsFlexible ? CreateCameraPoint(this._cameraPoint, destData, type) : type.CameraPoint;
			}
		}
		else {
			var groups = destData.CameraGroupsSettings.Where( value => ContextExtensions.IsGroupCorrect(srcData.Groups, value.Group)).Select(value => value);
			if(groups != null && groups.Any()) {
				if(groups.Count() > 1) {
					Debug.LogErrorFormat("Found too many camera settings for a certain group: {0} - {1} -> {2}\nReturn default camera settings", destData.Type, srcData.ToString(), destData.ToString());
					return destData.DefaultCameraSettings;
				}
				else if(groups.Count() == 1) {
					var group = groups.First();
					return group.IsFlexible ? CreateCameraPoint(this._cameraPoint, destData, group) : group.CameraPoint;
				}
			}
		}
		return destData.DefaultCameraSettings;
	}

    /// <summary>
    /// Places the point Width units from the anchor on the player's side, raises it by Height, and
    /// aims it at the anchor.
    /// </summary>
    private Transform CreateCameraPoint(Transform point, ContextObjectData destData, BaseContextCameraData data) {

        Vector3 pos = CameraPosition(data.CameraPosition.position, data.Width);
        
        point.position = new Vector3(pos.x, pos.y + data.Height, pos.z);
        point.LookAt(data.CameraPosition.position);

        return point;
    }

    /// <summary>
    /// Rotating right by the player-to-c yaw plus 90 degrees gives the direction from c back toward
    /// the player. For example, with the player at the origin, c at (0,0,5) and r 2, the yaw is 0
    /// and the result is (0,0,3).
    /// </summary>
    public Vector3 CameraPosition(Vector3 c, float r) {
        Vector3 relativePlayerPos = c - Player.Me.transform.position;
        float objAngle = Quaternion.FromToRotation(Vector3.forward, relativePlayerPos).eulerAngles.y + 90;
        return c + Quaternion.AngleAxis(objAngle, Vector3.up) * Vector3.right * r;
    }

	protected override void OnDestroy() {
		base.OnDestroy();

		// Only a stand created by this strategy is destroyed, together with the depth-of-field
		// target.
		if(this._isTempStand) {
			GameObject.Destroy(this._stand.gameObject);
            GameObject.Destroy(tempDofTarget);

		}
	}

}
