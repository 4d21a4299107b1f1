/*
 * Makes a point whose position is driven by 2D physics, which the player can drag and which blinks
 * on a loop. Pressing the point, either directly or through a separate trigger circle that follows
 * it, attaches a kinematic spring anchor. The anchor tracks the pointer every frame until the
 * button is released. Start sets colour, position and visibility from PointInfo, and a quick
 * second tap on a grouped point scatters every point in its group with impulses. A self-restarting
 * DOTween pulse drives the blink visuals, and drag, ungroup and destroy are reported through
 * Action callbacks before DestroyPoint removes the helper objects and then the point itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class ColorPoint : MonoBehaviour
{
	/// <summary>
	/// Each callback is invoked with this point. Level attaches handlers when it creates the point
	/// and detaches them in its destroy handler.
	/// </summary>
	public Action<ColorPoint> OnStartDrag;
	public Action<ColorPoint> OnStopDrag;
	public Action<ColorPoint> OnUngroup;
	public Action<ColorPoint> OnPointDestroy;

	public MeshRenderer fill;
	public MeshRenderer blink;
	public ParticleSystem particles;

	[Space]
	public PointColor color;
	public Color fillColor;

	[Space]
	public ColorPoint innerPoint;

	[HideInInspector]
	public PointInfo info;

	[HideInInspector]
	public string nameOfOuterArea;

	private bool _isActive = true;
	public bool isActive { get { return _isActive; } }

	private Rigidbody2D rigidbody;

	private bool dragging;
	/// <summary>
	/// Awake overwrites both inspector values with 0.2 and 1 before copying them into the spring
	/// joint.
	/// </summary>
	public float dampingRatio; // 	[0, 1]
	public float frequency; // 	[0, ∞]
	/// <summary>
	/// These full values apply only while a drag is in progress. At rest the body uses one tenth of
	/// them, which gives drag 1 and angular drag 0.5.
	/// </summary>
	private float drag;
	private float angularDrag;

	private SpringJoint2D springJoint;
	private ColorPointTouchMask touchMask;

	/// <summary>
	/// Taken from the fill's x scale and used as the base scale for both the fill pulse and the
	/// blink ring.
	/// </summary>
	private float initBlinkScale;
	private Tween blinkTween;
	/// <summary>
	/// Tweened from 1 down to 0 on each blink cycle. BlinkUpdate derives progress from it as 1 -
	/// blinkFactor.
	/// </summary>
	private float blinkFactor;
	private bool firstBlink = true;

	/// <summary>
	/// Double-tap state: touchNumber counts presses, while touchTime and touchPosition record the
	/// unscaled time and the point's position at the first press.
	/// </summary>
	private int touchNumber;
	private float touchTime;
	private Vector3 touchPosition;

	/// <summary>
	/// Set in Start from a non-empty groupId and cleared by Ungroup and ShowFromGroup. It selects
	/// the grouped blink style and gates scattering.
	/// </summary>
	private bool grouped;

	/// <summary>
	/// Creates two helpers under the point's own parent, not under the point. One is a kinematic
	/// body carrying the spring joint, and the other is a trigger circle of radius 0.75 that
	/// catches touches. Both stay inactive until Start.
	/// </summary>
	void Awake()
	{
		dampingRatio = 0.2f;
		frequency = 1f;
		drag = 10f;
		angularDrag = 5f;
		rigidbody = GetComponent<Rigidbody2D>();
		rigidbody.drag = drag / 10f;
		rigidbody.angularDrag = angularDrag / 10f;

		// Level names points "Point" + id before activating them, so for id 7 this helper becomes
		// "Point7Dragger".
		GameObject springJointGameObject = new GameObject(this.name + "Dragger");
		springJointGameObject.transform.SetParent(transform.parent);
		Rigidbody2D draggerRigidbody = springJointGameObject.AddComponent<Rigidbody2D>();
		draggerRigidbody.isKinematic = true;
		springJoint = springJointGameObject.AddComponent<SpringJoint2D>();
		springJoint.dampingRatio = dampingRatio;
		springJoint.frequency = frequency;
		springJoint.gameObject.SetActive(false);

		GameObject touchMaskGameObject = new GameObject(this.name + "TouchMask");
		touchMaskGameObject.transform.SetParent(transform.parent);
		CircleCollider2D touchMaskCollider = touchMaskGameObject.AddComponent<CircleCollider2D>();
		touchMaskCollider.isTrigger = true;
		touchMaskCollider.radius = 0.75f;
		// Presses and releases on the mask reach the same handlers as mouse events on the point's
		// own collider.
		touchMask = touchMaskGameObject.AddComponent<ColorPointTouchMask>();
		touchMask.OnPress += OnTouchMaskPress;
		touchMask.OnRelease += OnTouchMaskRelease;
		touchMask.gameObject.SetActive(false);

		initBlinkScale = this.fill.transform.localScale.x;

		particles.gameObject.SetActive(false);
	}

	void Start()
	{
		// Level assigns info right after instantiation, and without it the point keeps its
		// template settings.
		if (this.info == null)
		{
			return;
		}

		// Maps the colour id onto the enum by name, so id 3 becomes PointColor.Color3. Enum.Parse
		// throws if no member has that name.
		color = (PointColor) Enum.Parse(typeof(PointColor), "Color" + info.color.id);
		this.fillColor = this.info.color.value;

		// Copies each material so that recolouring affects only this point.
		this.fill.material = new Material(this.fill.material);
		this.fill.material.color = fillColor;
		this.blink.material = new Material(this.blink.material);
		this.blink.material.color = fillColor;

		// A point with a parent sits at its parent's local origin, offset -0.1 on z. Other points
		// use the x and y from their info.
		if (string.IsNullOrEmpty(this.info.parentId))
		{
			transform.localPosition = new Vector3(this.info.x, this.info.y, 0f);
		}
		else
		{
			transform.localPosition = new Vector3(0f, 0f, -0.1f);
		}

		springJoint.gameObject.SetActive(true);
		touchMask.gameObject.SetActive(_isActive);

		// The inner point stays disabled until DestroyPoint releases and reactivates it.
		if (innerPoint != null)
		{
			innerPoint.SetActive(false);
		}

		particles.startColor = this.fillColor;

		// In ByOrder levels the particles show first, and the fill and blink appear after 0.1 s of
		// real time.
		if (Profile.currentLevel.info.kind == LevelKind.ByOrder)
		{
			particles.gameObject.SetActive(true);
			fill.gameObject.SetActive(false);
			blink.gameObject.SetActive(false);
			StartCoroutine(ShowFill(0.1f));
		}

		if (!string.IsNullOrEmpty(this.info.groupId))
		{
			grouped = true;
		}

		// A group member whose id differs from groupId starts hidden with physics off, and Ungroup
		// reveals it later. The member whose id equals groupId stays visible and starts blinking.
		if (!string.IsNullOrEmpty(this.info.groupId) && this.info.id != this.info.groupId)
		{
			SetActive(false);
			this.gameObject.SetActive(false);
		}
		else
		{
			Blink();
		}
	}

	void OnDestroy()
	{
		StopAllCoroutines();
		if (blinkTween != null)
		{
			blinkTween.Kill(false);
		}
	}

	void FixedUpdate()
	{
		// The mask is not a child of the point, so it is moved onto the point every physics step.
		if (touchMask != null)
		{
			touchMask.transform.position = this.transform.position;
		}
	}

	/// <summary>
	/// Remembers the name of a filled area the point is touching. The name is cleared when contact
	/// with that same area stops, and the "Area" prefix matches the names Level gives its areas.
	/// </summary>
	void OnCollisionStay2D(Collision2D collision)
	{
		if (nameOfOuterArea == collision.gameObject.name)
		{
			nameOfOuterArea = string.Empty;
		}
		if (collision.gameObject.name.StartsWith("Area"))
		{
			ColorArea colorArea = collision.gameObject.GetComponent<ColorArea>();
			if (colorArea != null && colorArea.filled)
			{
				nameOfOuterArea = collision.gameObject.name;
			}
		}
	}

	void OnCollisionExit2D(Collision2D collision)
	{
		if (nameOfOuterArea == collision.gameObject.name)
		{
			nameOfOuterArea = string.Empty;
		}
	}

	IEnumerator ShowFill(float delay)
	{
		yield return new WaitForSecondsRealtime(delay);
		this.fill.gameObject.SetActive(true);
		this.blink.gameObject.SetActive(true);
	}

	void OnMouseDown()
	{
		OnTouchMaskPress();
	}

	void OnTouchMaskPress()
	{
		// A press is ignored while already dragging, because both the collider and the mask can
		// deliver one.
		if (this.dragging)
		{
			return;
		}
		List<Window> windows = WindowsManager.GetOpenedWindows();
		// A press is also ignored while any window is open, unless the first open window is
		// TutorialMessageWindow.
		if (windows.Count > 0 && windows[0].name != "TutorialMessageWindow")
		{
			return;
		}
		this.dragging = true;
		// The anchor sits at the pointer and connectedAnchor is the same spot in the point's local
		// space, with distance 0. The spring therefore pulls the grabbed spot, not the centre,
		// toward the pointer.
		Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		springJoint.transform.position = mousePos;
		springJoint.anchor = Vector2.zero;
		springJoint.connectedAnchor = transform.InverseTransformPoint(mousePos);
		springJoint.distance = 0f;
		springJoint.autoConfigureDistance = false;
		springJoint.connectedBody = this.rigidbody;
		// The second press restarts the count at 1 if more than 1 s has passed or the point has
		// moved more than 0.25 since the first press. For example, presses 0.6 s apart with 0.1 of
		// movement keep the count at 2.
		touchNumber++;
		if (touchNumber == 1)
		{
			touchTime = Time.unscaledTime;
			touchPosition = this.transform.position;
		}
		else if (touchNumber == 2)
		{
			float currentTime = Time.unscaledTime;
			Vector3 currentTouchPosition = this.transform.position;
			if (currentTime - touchTime > 1f || Vector3.Distance(touchPosition, currentTouchPosition) > 0.25f)
			{
				touchNumber = 1;
				touchTime = Time.unscaledTime;
				touchPosition = this.transform.position;
			}
		}

		if (OnStartDrag != null)
		{
			OnStartDrag(this);
		}

		StartCoroutine(Drag());
	}

	/// <summary>
	/// Raises drag to 10 and angular drag to 5 while the left button is held, moving the anchor to
	/// the pointer each frame. It then restores the saved values and detaches the body.
	/// </summary>
	IEnumerator Drag()
	{
		float oldDrag = springJoint.connectedBody.drag;
		float oldAngularDrag = springJoint.connectedBody.angularDrag;
		springJoint.connectedBody.drag = drag;
		springJoint.connectedBody.angularDrag = angularDrag;
		while (Input.GetMouseButton(0))
		{
			var mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			springJoint.transform.position = mousePos;
			yield return null;
		}
		if (springJoint.connectedBody)
		{
			springJoint.connectedBody.drag = oldDrag;
			springJoint.connectedBody.angularDrag = oldAngularDrag;
			springJoint.connectedBody = null;
		}
	}

	void OnMouseUp()
	{
		OnTouchMaskRelease();
	}

	void OnTouchMaskRelease()
	{
		if (!this.dragging)
		{
			return;
		}
		this.dragging = false;
		// The point ungroups only if the second release is still within 1 s and 0.25 of the first
		// press. Any second release resets the counter to 0.
		if (touchNumber == 2)
		{
			float currentTime = Time.unscaledTime;
			Vector3 currentTouchPosition = this.transform.position;
			if (currentTime - touchTime <= 1f && Vector3.Distance(touchPosition, currentTouchPosition) <= 0.25f)
			{
				Ungroup();
			}
			touchNumber = 0;
		}

		if (OnStopDrag != null)
		{
			OnStopDrag(this);
		}
	}

	/// <summary>
	/// Toggles physics, the collider and the touch mask without changing whether the GameObject is
	/// active. Reactivating also restarts the blink loop.
	/// </summary>
	public void SetActive(bool state)
	{
		_isActive = state;
		rigidbody.simulated = _isActive;
		Collider2D collider = this.GetComponent<Collider2D>();
		collider.enabled = _isActive;
		if (touchMask != null)
		{
			touchMask.gameObject.SetActive(_isActive);
		}
		if (_isActive)
		{
			this.Blink();
		}
	}

	/// <summary>
	/// Replaces any running blink tween. The first cycle waits a random 1 to 4 s and later cycles
	/// wait 3 s. Normal points then fade blinkFactor over 0.8 s with OutCubic, while grouped points
	/// take 1.6 s linearly. SetUpdate(true) keeps the tween independent of Time.timeScale.
	/// </summary>
	public void Blink()
	{
		if (!_isActive)
		{
			return;
		}

		if (this.gameObject == null)
		{
			return;
		}

		if (blinkTween != null)
		{
			blinkTween.Kill(false);
		}

		float delay = 3f;
		if (this.firstBlink)
		{
			delay = 1f + UnityEngine.Random.Range(0f, 3f);
			this.firstBlink = false;
		}
		this.blinkFactor = 1f;
		const float speed = 0.8f;
		const float hardSpeed = 1.6f;
		float duration = grouped ? hardSpeed : speed;
		var ease = grouped ? Ease.Linear : Ease.OutCubic;
		this.blinkTween = DOTween.To(() => { return blinkFactor; }, (x) => { blinkFactor = x; }, 0f, duration).SetDelay(delay)
			.SetEase(ease)
			.SetUpdate(true)
			.OnStart(BlinkStart)
			.OnUpdate(BlinkUpdate)
			.OnComplete(BlinkComplete);
	}

	void BlinkStart()
	{
		// If the point was deactivated during the delay, the tween is killed here and the loop
		// ends.
		if (!_isActive)
		{
			blinkTween.Kill(false);
			this.blinkTween = null;
			return;
		}
		this.blink.gameObject.SetActive(true);
	}

	void BlinkUpdate()
	{
		// The fill scale is 1 + 0.3·sin(4π·progress)·blinkFactor, which gives two fading wobbles.
		// At progress 0.125 that is 1 + 0.3·1·0.875 = 1.2625, and the ring is kept transparent.
		if (grouped)
		{
			float progress = 1f - blinkFactor;
			float factor = 1f + 0.3f * Mathf.Sin(progress * Mathf.PI * 2f * 2f) * blinkFactor;
			this.fill.transform.localScale = Vector3.one * this.initBlinkScale * factor;
			Color color = this.blink.material.color;
			color.a = 0f;
			this.blink.material.color = color;
		}
		else
		{
			// The ring grows from 1 to 1.5 times the base scale while its alpha falls from 0.8 to
			// 0. For example, blinkFactor 0.5 gives scale 1.25 and alpha 0.4.
			float progress = 1f - blinkFactor;
			this.blink.transform.localScale = new Vector3(1f + 0.5f * progress, 1f + 0.5f * progress, 1f) *
			                                  this.initBlinkScale;
			Color color = this.blink.material.color;
			color.a = blinkFactor * 0.8f;
			this.blink.material.color = color;
		}
	}

	void BlinkComplete()
	{
		// Hides the ring and schedules the next cycle, which is how the blink repeats.
		this.blink.gameObject.SetActive(false);
		this.Blink();
	}

	/// <summary>
	/// Order matters here. It stops the tweens, reports a drag stop if one is in progress, and
	/// reports destruction so Level can remove the point and check for a win. Only then are the
	/// inner point and the helpers released.
	/// </summary>
	public void DestroyPoint()
	{
		StopAllCoroutines();
		if (blinkTween != null)
		{
			blinkTween.Kill(false);
		}
		if (this.dragging && OnStopDrag != null)
		{
			OnStopDrag(this);
		}
		if (OnPointDestroy != null)
		{
			OnPointDestroy(this);
		}
		if (innerPoint != null)
		{
			// Keeps the inner point's world position while moving it out from under this
			// soon-to-be-destroyed object.
			innerPoint.transform.SetParent(transform.parent, true);
			innerPoint.SetActive(true);
			innerPoint = null;
		}
		if (springJoint != null)
		{
			if (springJoint.gameObject != null)
			{
				GameObject.Destroy(springJoint.gameObject);
			}
			springJoint = null;
		}
		if (touchMask != null)
		{
			touchMask.OnPress -= OnTouchMaskPress;
			touchMask.OnRelease -= OnTouchMaskRelease;
			if (touchMask.gameObject != null)
			{
				GameObject.Destroy(touchMask.gameObject);
			}
			touchMask = null;
		}
		GameObject.Destroy(this.gameObject);
	}

	/// <summary>
	/// Deactivates any inner point first, then hides this point's visuals, plays its particles and
	/// destroys it after 1 s of real time.
	/// </summary>
	public void Deactivate()
	{
		if (innerPoint != null)
		{
			innerPoint.Deactivate();
		}
		SetActive(false);
		fill.gameObject.SetActive(false);
		blink.gameObject.SetActive(false);
		StartCoroutine(DeactivateCoroutine());
		particles.gameObject.SetActive(true);
		particles.Play();
	}

	/// <summary>
	/// Collects every point in Level.instance.points that shares groupId, including this one. It
	/// reveals them at angles spaced evenly around this point's position, so 4 points get 0, 90,
	/// 180 and 270 degrees.
	/// </summary>
	public void Ungroup()
	{
		if (!grouped)
		{
			return;
		}

		List<ColorPoint> pointsInGroup = new List<ColorPoint>();
		for (int i = 0; i < Level.instance.points.Count; i++)
		{
			ColorPoint point = Level.instance.points[i];
			if (point.info.groupId == info.groupId)
			{
				pointsInGroup.Add(point);
			}
		}

		particles.gameObject.SetActive(true);

		Vector3 pos = this.transform.position;
		var stepAngle = 360f / pointsInGroup.Count;
		for (var i = 0; i < pointsInGroup.Count; i++)
		{
			ColorPoint point = pointsInGroup[i];
			point.ShowFromGroup(pos, stepAngle * i);
		}

		if (OnUngroup != null)
		{
			OnUngroup(this);
		}

		grouped = false;
	}

	public void ShowFromGroup(Vector3 pos, float angle)
	{
		// Points that are already ungrouped are skipped, so each member is scattered once.
		if (!grouped)
		{
			return;
		}
		this.grouped = false;
		if (this.blinkTween != null)
		{
			blinkTween.Kill(false);
		}
		this.fill.transform.localScale = Vector3.one * initBlinkScale;
		this.Blink();
		transform.position = pos;
		this.gameObject.SetActive(true);
		this.SetActive(true);
		// An impulse of magnitude 2 in the given direction. An angle of 90 gives the vector (0,
		// 2).
		Vector2 relativeForce = new Vector2(2f * Mathf.Cos(angle * Mathf.PI / 180f), 2f * Mathf.Sin(angle * Mathf.PI / 180f));
		rigidbody.AddForce(relativeForce, ForceMode2D.Impulse);
	}

	public IEnumerator DeactivateCoroutine()
	{
		yield return new WaitForSecondsRealtime(1f);
		this.DestroyPoint();
	}

	/// <summary>
	/// Builds the object by hand, inserting the ids without quotes. Positions are rounded to 2
	/// decimals, so 1.234 becomes 1.23, and invariant culture keeps the decimal point a dot.
	/// </summary>
	public string GetJSON()
	{
		string json = "{";

		json += "\"id\":" + this.info.id + ",";
		json += "\"c\":" + this.info.colorId + ",";

		float x = Mathf.Round(this.transform.localPosition.x * 100f) / 100f;
		float y = Mathf.Round(this.transform.localPosition.y * 100f) / 100f;
		json += "\"x\":" + x.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",";
		json += "\"y\":" + y.ToString(System.Globalization.CultureInfo.InvariantCulture);
		if (!string.IsNullOrEmpty(this.info.parentId))
		{
			json += ",\"p\":" + this.info.parentId;
		}

		json += "}";

		return json;
	}

}
