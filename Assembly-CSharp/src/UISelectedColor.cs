/*
 * Tweens a target's colour with TweenColor. It uses the pressed colour while pressed and the
 * selected colour while selected or highlighted. Otherwise it returns to the colour captured in
 * Init. Init uses this object as the target when none is set, and reads the starting colour from a
 * UIWidget, a Renderer's material or a Light, disabling itself if there is none. OnEnable
 * reapplies the selection state after Start has run, and OnDisable puts the tween's colour back
 * and stops it.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Tween Color on Selected")]
public class UISelectedColor : MonoBehaviour
{
	public Color selected = new Color(0.6f, 1f, 0.2f, 1f);

	public Color pressed = Color.grey;

	public float duration = 0.2f;

	public GameObject tweenTarget;

	protected Color mColor;

	protected bool mInitDone;

	protected bool mStarted;

	protected bool mHighlighted;

	public Color defaultColor
	{
		get
		{
			return this.mColor;
		}
		set
		{
			this.mColor = value;
		}
	}

	private void Awake()
	{
		this.Init();
	}

	private void Start()
	{
		this.mStarted = true;
		// Start calls OnEnable by hand because the engine's first OnEnable runs before mStarted is
		// set.
		this.OnEnable();
	}

	protected virtual void OnEnable()
	{
		// Only reapplies when an earlier OnSelect left the object highlighted.
		if (this.mStarted && this.mHighlighted)
		{
			this.OnSelect(UICamera.selectedObject == base.gameObject);
		}
	}

	private void OnDisable()
	{
		if (this.tweenTarget != null)
		{
			TweenColor component = this.tweenTarget.GetComponent<TweenColor>();
			if (component != null)
			{
				// Puts the target straight back to the colour from Init instead of leaving it
				// partway through a tween.
				component.color = this.mColor;
				component.enabled = false;
			}
		}
	}

	protected void Init()
	{
		this.mInitDone = true;
		if (this.tweenTarget == null)
		{
			this.tweenTarget = base.gameObject;
		}
		UIWidget component = this.tweenTarget.GetComponent<UIWidget>();
		if (component != null)
		{
			this.mColor = component.color;
		}
		else
		{
			Renderer component2 = this.tweenTarget.GetComponent<Renderer>();
			if (component2 != null)
			{
				this.mColor = component2.material.color;
			}
			else
			{
				Light component3 = this.tweenTarget.GetComponent<Light>();
				if (component3 != null)
				{
					this.mColor = component3.color;
				}
				else
				{
					UnityEngine.Debug.LogWarning(NGUITools.GetHierarchy(base.gameObject) + " has nothing for UIButtonColor to color", this);
					// Disabling here makes OnPress and OnSelect ignore all events.
					base.enabled = false;
				}
			}
		}
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (base.enabled)
		{
			if (isPressed)
			{
				TweenColor.Begin(this.tweenTarget, this.duration, this.pressed);
			}
			else if (UICamera.IsHighlighted(base.gameObject))
			{
				TweenColor.Begin(this.tweenTarget, this.duration, this.selected);
			}
			else
			{
				TweenColor.Begin(this.tweenTarget, this.duration, this.mColor);
			}
		}
	}

	protected virtual void OnSelect(bool isOver)
	{
		if (base.enabled)
		{
			TweenColor.Begin(this.tweenTarget, this.duration, isOver ? this.selected : this.mColor);
			// OnEnable reads this flag to restore the selection colour after the object is
			// re-enabled.
			this.mHighlighted = isOver;
		}
	}
}
